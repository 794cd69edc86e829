using UnityEngine;

/// <summary>
/// Runs its designer-set reaction when something triggers it, such as a projectile hit.
/// </summary>
public class Whimsy : MonoBehaviour
{
    public WhimsyParameters OnTrigger = new WhimsyParameters();

    public void TriggerWhimsy(WhimsyEventType InType, string InLabel)
    {
        OnTrigger.HandleWhimsyEvent(gameObject, this);
    }
}
