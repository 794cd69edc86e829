/*
 * A projectile that may switch on gravity after a delay and destroys itself 15 seconds after
 * Awake. On a collision it reports hits on pickups, then freezes in place. If the hit collider
 * sits under a ChaseEnemy, the projectile parents itself to that collider, hides its mesh and
 * spawns a single hit effect.
 */
using UnityEngine;

public class ProjectileWeaponCollider : CacheBehaviour
{
	public int baseDamage = 5;
	
	float? InitTime = null;
	[SerializeField]
	bool ApplyGravity;
	[SerializeField]
	float ApplyGravityDelay;

	Rigidbody rb;
	float Lifespan = 15f;

	[SerializeField]
	private GameObject DartHitEffect;

	bool HitEffectSpawned = false;

	public void SpawnHitEffect()
	{
		// HitEffectSpawned limits this to one effect per projectile.
		if (HitEffectSpawned == false)
		{
			GameObject effect = Instantiate(DartHitEffect, transform.position, Quaternion.identity);
			effect.name = "DartEffect";
			HitEffectSpawned = true;
		}
	}

	void Awake()
	{
		InitTime = Time.time;
		rb = GetComponent<Rigidbody>();
	}

	void Update()
	{
		if(ApplyGravity)
		{
			if(InitTime != null )
			{
				// InitTime is set in Awake, so this sum is non-null from then on. Gravity starts
				// once Time.time passes InitTime plus ApplyGravityDelay.
				float? delayCheck = (InitTime + ApplyGravityDelay);
				if(delayCheck != null)
				{
					if(Time.time > delayCheck)
					{
						rb.useGravity = true;
					}
				}
			}
		}

		float? lifespanTest = InitTime + Lifespan;
		if(lifespanTest != null)
		{
			if(Time.time > lifespanTest)
			{
				Destroy(gameObject);
			}
		}
	}

	void OnCollisionEnter(Collision other)
	{
		if(other.collider.attachedRigidbody != null)
		{
			Rigidbody connectedBody = other.collider.attachedRigidbody;
			Enemy enemy = connectedBody.GetComponent<Enemy>();
			// Pickups are told about the hit only when the body carries no Enemy component.
			if(enemy == null)
			{
				Pickup pickup = connectedBody.GetComponent<Pickup>();
				if(pickup)
				{
					pickup.ProjectileHit(this);
				}
			}
		}

		// Runs for every collision, whatever was hit.
		StickToSurface(other.collider);
	}

	void StickToSurface(Collider OtherCollider)
	{
		// With the collider off and the body kinematic, the projectile stays where it struck.
		if (collider)
		{
			collider.enabled = false;
		}

		if (rigidbody)
		{
			rigidbody.isKinematic = true;
		}

		ChaseEnemy NewParent = OtherCollider.gameObject.GetComponentInAncestors<ChaseEnemy>(true, null);
		if (NewParent != null)
		{
			// Parenting to the hit collider's own transform, not to the ChaseEnemy, makes it
			// follow that part as it moves.
			this.transform.SetParent(OtherCollider.transform);

			MeshRenderer dart = GetComponentInChildren<MeshRenderer>();
			if (dart != null)
			{
				dart.enabled = false;
			}

			SpawnHitEffect();
		}
	}
}
