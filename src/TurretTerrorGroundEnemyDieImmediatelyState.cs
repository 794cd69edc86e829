using UnityEngine;

/// <summary>
/// Ragdoll death. Frees the rigidbody, knocks the body away from the lead camera with a random
/// spin, then starts the fade after timeToDisappear seconds.
/// </summary>
public class TurretTerrorGroundEnemyDieImmediatelyState : TurretTerrorGroundEnemyBaseState
{
	#region fields

	private float cullTimer;
	private bool cullStarted;
	private bool destroyStarted;

	private float timeToDisappear = 5f;

	private float ForwardPushStrength = 2f;
	private float SpinStrength = 1f;

	#endregion


	public TurretTerrorGroundEnemyDieImmediatelyState(EntityPhysics InEntityPhysics, ActorInput InInput) : base(InEntityPhysics, InInput)
	{
	}

	public override void Enter(PhysicsStateParams InParams)
	{
		base.Enter(InParams);

		// The agent is switched off first so it stops steering the transform while physics takes
		// over.
		GetTurretTerrorEnemyPhysics().GetNavMeshAgent().enabled = false;
		GetAIInput().ClearMoveTarget();

		cullStarted = true;

		MyPhysics.animator.SetBool("isAlive", false);
		MyPhysics.animator.SetTrigger("Die");

		RemoveRigidbodyConstraints();
		ChangePhysicsLayerToDeadDino();

		Push();
		Spin();
	}

	private void ChangePhysicsLayerToDeadDino()
	{
		// make layer dead dino instead of actor so the dead dino doesn't block shots from the player camera
		int deadDinoLayer = LayerMask.NameToLayer("DeadDino");
		Collider[] colliders = GetTurretTerrorEnemy().gameObject.GetComponentsInChildren<Collider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].gameObject.layer = deadDinoLayer;
		}
	}

	private void Push()
	{
		// push away from the lead camera
		Vector3 Force = (MyPhysics.transform.position - GameController.GetLeadCamera().transform.position).normalized * ForwardPushStrength;
		MyPhysics.rigidbody.AddForce(Force, ForceMode.Impulse);
	}

	private void Spin()
	{
		// The length is random, from 0 up to 1, so the torque ranges from 0 to SpinStrength.
		Vector3 spinDir = Random.insideUnitSphere;
		Vector3 torque = spinDir * SpinStrength;
		MyPhysics.rigidbody.AddTorque(torque, ForceMode.Impulse);
	}

	private void RemoveRigidbodyConstraints()
	{
		// remove constraints so the dino can fly around like a ragdoll
		Rigidbody rigidbody = GetTurretTerrorEnemyPhysics().rigidbody;
		rigidbody.useGravity = true;
		rigidbody.constraints = RigidbodyConstraints.None;
	}

	public override void Tick()
	{
		base.Tick();

		// wait for the dino to disappear then destroy him
		if (cullStarted)
		{
			cullTimer += Time.deltaTime;
			// The timer keeps counting after the deadline; destroyStarted makes sure the fade
			// fires only once.
			if (cullTimer >= timeToDisappear && !destroyStarted)
			{
				FadeThenDestroy();
			}
		}
	}

	public override void Exit()
	{
		base.Exit();

		//fail-safe in case we leave the state before fade-delay is over
		if (!destroyStarted)
		{
			FadeThenDestroy();
		}
	}

	private void FadeThenDestroy()
	{
		destroyStarted = true;

		MyPhysics.gameObject.GetComponent<TurretTerrorEnemy>().FadeThenDestroy();
	}
}
