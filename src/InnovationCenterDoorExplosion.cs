using UnityEngine;

/// <summary>
/// The door that the IRex bursts through: StartDoorExplosion plays the designer's explosion.
/// </summary>
public class InnovationCenterDoorExplosion : MonoBehaviour
{
    [SerializeField]
    private WhimsyParameters Explosion = new WhimsyParameters();

    public void StartDoorExplosion()
    {
        Explosion.HandleWhimsyEvent(gameObject, this);
    }
}
