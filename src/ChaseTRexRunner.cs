/*
 * T-Rex variant of a chase runner. Dying marks its jeep dead, fires the die event and removes the
 * object after ten seconds. A melee shock starts a hit reaction, unparents the runner while
 * keeping its world pose, and runs the detach routine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChaseTRexRunner : ChaseRunner
{
    public override WaveEnemyType GetAssociatedWaveEnemyType() { return WaveEnemyType.TRex; }
    protected override IEnumerator DieRoutine(bool ProjectileDeath)
    {
        MyJeepBehaviour.CurrentStatus = JeepBehaviour.Status.Dead;
        DieEvent.Invoke();

        yield return new WaitForSeconds(10.0f);
        Object.Destroy(this.gameObject);

        ActiveDieRoutine = null;
    }

    public override void MeleeShock()
    {
        MyJeepBehaviour.InHitReact = true;
        MeleeHitEvent.Invoke();
        transform.SetParent(null, true);
        ActiveDetachFromVehicleRoutine = StartCoroutine(DetachFromVehicleRoutine());
    }
}
