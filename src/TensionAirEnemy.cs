/*
 * Handles hits on an airborne enemy. Orb hits, a melee shock and the Space key all go through
 * OnAttacked, which raises Courage, cancels the next attack, plays the hit reaction and switches
 * physics to the air dead state.
 */
using UnityEngine;

public abstract class TensionAirEnemy : TensionEnemy {

    EnemyAttack EnemyAttack;

    #region get

    public TensionAirEnemyPhysics GetPhysics()
    {
        return (TensionAirEnemyPhysics)Physics;
    }

    #endregion

    #region hits and attacks
    public override void OrbHit(LightOrb InOrb)
    {
        // Setting Courage to MaxCourage first means the TakeHit inside OnAttacked adds nothing for
        // an orb hit.
        KnockOut();

        OnAttacked(InOrb.transform.position);        
    }

    public override void NearOrbHit(LightOrb InOrb)
    {        
    }

    public override void MeleeShock()
    {
        OnAttacked(JWGameController.GetActiveStunBaton().transform.position);
    }

    #endregion

    #region logic

    private void TakeHit()
    {
        // Courage only rises while below MaxCourage, so MaxCourage is the ceiling for ordinary
        // hits.
        if (!IsKnockedOut())
        {
            Courage++;
        }
    }

    private void KnockOut()
    {
        Courage = MaxCourage;
    }

    private bool IsKnockedOut()
    {
        return Courage >= MaxCourage;
    }

    #endregion

    #region testing
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnAttacked(GameController.GetLeadCamera().transform.position);
        }
    }
    #endregion

    protected override void OnAttacked(Vector3 AttackPos)
    {
        TakeHit();

        PreventNextAttack();

        //Get out of attacking loop
        animator.SetTrigger("HitReact");

        GetPhysics().ChangeState(PhysicsStateType.TensionAirDead, null);
    }

    #region helpers

    private void PreventNextAttack()
    {
        if (EnemyAttack == null)
        {
            // The EnemyAttack component is fetched lazily; if the object has none, nothing is
            // prevented.
            EnemyAttack = GetComponent<EnemyAttack>();
        }

        if (EnemyAttack != null)
        {
            EnemyAttack.PreventAttack();
        }
    }

    #endregion
}
