/*
 * Base for baton parts on the same object. It caches the StunBaton lookup on first use, and by
 * default answers the baton's initialization notice by calling Initialize.
 */
using UnityEngine;

public class StunBatonComponent : CacheBehaviour
{
    private StunBaton _StunBaton;

    protected StunBaton StunBaton
    {
        get
        {
            if (this._StunBaton == null)
            {
                this._StunBaton = base.GetComponent<StunBaton>();
            }
            return this._StunBaton;
        }
    }

    public virtual void Initialize()
    {
    }

    public virtual void OnStunBatonInitialized()
    {
        this.Initialize();
    }
}
