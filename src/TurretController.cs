/*
 * Drives a slottable turret that aims and fires along the lead camera's forward ray while a baton
 * is slotted. Each LateUpdate moves hitFollower to the aimed point, copies the control node's
 * rotation onto the heading when it is upright enough, yaws the base toward turretHeading and
 * eases pitch toward the head's pitch. Pressing primary fully charges the baton and starts a
 * coroutine that fires at RateOfFire while held, each shot sphere-casting for an
 * IProjectileTarget. HUD colors and meter values are animated by coroutines whose handles live in
 * fields, so each can be stopped before a replacement starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class TurretController : Slottable
{
	public enum ControlMethod
	{
		ControllerRotation,
		HeadTracking
	}

	/// <summary>
	/// Seconds between shots: 60 / 120 gives 0.5 s, and the 60 to 240 inspector range gives 1 s
	/// down to 0.25 s.
	/// </summary>
	private float FireDuration
	{
		get 
		{
			const float Minute = 60.0f;
			return Minute / RateOfFire;
		}
	}

	private bool CanFire
	{
		get { return _canFire; }
		set
		{ 
			_canFire = value;
			MyCrosshair.gameObject.SetActive(value);
		}
	}

	public Transform turretRotationVertical;
	public Transform turretAxisXLocal; //look axis for turret align
	public Transform turretRotationHorizontal;

	public Animator anim;

	public LayerMask AimRaycastingMask;

	[SerializeField] private LayerMask FireRaycastMask;

	[SerializeField] private GameObject DartHitEffectPrefab;

	public bool deployed = false;

	/// <summary>
	/// The attribute keeps values that were serialized under the name barrelHeading.
	/// </summary>
	[FormerlySerializedAs("barrelHeading")] public Transform hitFollower;
	public Transform dartSpawnPosition;
	public Transform turretHeading; // ball and stick
	
	public Transform turretHeadingRotation;// extra rotatation, ball and stick
	
	public Vector2 verticalRotationRestriction;
	public float peripheryRestriction;

	[SerializeField] private float rotationSpeed;
	public float projectileForceMultiplier = 8.0f;
	public float upAdjust = 3.0f;
	public float upExponent = 1.3f;

	[Range(60.0f, 240.0f)]
	public float RateOfFire = 120.0f;
	[SerializeField] private int ProjectileDamage = 5;

	public GameObject projectilePrefab;

	//Coroutines
	private Coroutine ActiveFiringRoutine;

	//Bools
	private bool ContinueFiring;
	private	bool _canFire = false;
	
	/// <summary>
	/// Starts at the enum default, so if the serialized method differs, the first Update resolves
	/// the node again and syncs this field.
	/// </summary>
	private ControlMethod PrevControlMethod;
	
	[SerializeField] private ControlMethod CurrentControlMethod;
	private Transform ControllerNode;

	//HUD
	[SerializeField] private Color HUDChargeColor = Color.green;
	[SerializeField] private Color HUDActivateColor = Color.blue;
	[SerializeField] private Color HUDNoChargesColor = Color.red;

	[SerializeField] private Crosshair MyCrosshair;

	[SerializeField] private float HUDFadeTime = 1.0f;
	
	private Coroutine ActiveFadeHUDRoutine;
	private Coroutine ActiveFillMeterRoutine;
	private Coroutine ActiveFlashMeterRoutine;
	private Coroutine ActiveFlashButtonsRoutine;

	// raycast
	private float CastRadius = 0.1f;
	/// <summary>
	/// Aiming reaches 500 units but shots only 60, so the crosshair point can lie beyond anything a
	/// shot can hit.
	/// </summary>
	private float AimCastDistance = 500f;
	private float FireCastDistance = 60f;
	[SerializeField] private float RaycastDistFromPlayer = 2.3f;

	public UnityEvent FireTurretEvent = new UnityEvent();
	public UnityEvent TurretMisfireEvent = new UnityEvent();
	public UnityEvent TurretReadyToFireEvent = new UnityEvent();
	public UnityEvent TurretToUpPositionEvent = new UnityEvent();
    public UnityEvent TurretToDownPositionEvent = new UnityEvent();

	/// <summary>
	/// One instance is refilled on every hit instead of allocating a new one per shot.
	/// </summary>
	private ProjectileHitInfo HitInfo = new ProjectileHitInfo();

	protected override void Start()
	{
		base.Start();

		// Resolves the transform the turret follows; it can be null for an unknown control method.
		this.ControllerNode = this.GetControlMethod(CurrentControlMethod);
		Singleton<GameController>.Instance.UpdateFollowPointParent();
        
		// The HUD starts black, and FadeHUDRoutine later fades from whatever colors are currently
		// set.
		this.HUDMaterial.SetColor("_ButtonColor", Color.black);
		this.HUDMaterial.SetColor("_MeterColor", Color.black);
	}

	void Update()
	{
		// Polls every frame so a control method changed at runtime or in the inspector is picked
		// up.
		if (this.CurrentControlMethod != this.PrevControlMethod)
		{
			this.ControllerNode = this.GetControlMethod(CurrentControlMethod);
			Singleton<GameController>.Instance.UpdateFollowPointParent();
			this.PrevControlMethod = CurrentControlMethod;
		}
	}

	void LateUpdate()
	{
		// Aiming needs both a slotted baton and a resolved control node.
		if (this.SlottedBaton && this.ControllerNode)
		{
			Ray FireRay = this.GetFireRay();
			RaycastHit HitInfo;
			// On a miss the follower is parked 500 units along the ray, so it still marks the aim
			// direction.
			if (Physics.SphereCast(FireRay, CastRadius, out HitInfo, AimCastDistance, AimRaycastingMask))
			{
                this.hitFollower.position = HitInfo.point;
            }
			else
            {
                this.hitFollower.position = FireRay.origin + (FireRay.direction * AimCastDistance);
            }
			
			// The heading follows only while the node's up axis stays within about 78 degrees of
			// world up (dot above 0.2); past that it keeps its last rotation.
			if (this.ControllerNodeIsWithinHeadingBoundary())
			{
				this.UpdateTurretHeadingRotation();
			}

			UpdateTurretRotationHorizontal();

			this.SetVerticalFollow(GetLookRotationX());
		}
	}
	
	void UpdateTurretRotationHorizontal()
	{
		// Both vectors lie in the horizontal plane, so this is the yaw error between the heading
		// and the barrel.
		float angle = Vector3.Angle(GetTurretToHeadingHorizontal(), GetBarrelHeadingHorizontal());
		
		// The cross product's y component gives the turn direction; for parallel vectors
		// normalizing a zero vector yields zero, so no rotation is applied.
		Vector3 normal = Vector3.Cross(GetTurretToHeadingHorizontal(), GetBarrelHeadingHorizontal()).normalized;
		float sign = -normal.y;
		
		// The turn is proportional to the error: 30 degrees with rotationSpeed 2 at 0.016 s per
		// frame rotates about 0.96 degrees this frame.
		float rotation = sign * angle * this.rotationSpeed * Time.deltaTime;
		this.turretRotationHorizontal.Rotate(Vector3.up, rotation, Space.Self);
	}
	
	/// <summary>
	/// Eases the barrel's pitch toward the head's pitch, closing 40 percent of the remaining gap
	/// per call.
	/// </summary>
	private void SetVerticalFollow(float headX)
	{
		const float lerpSpeed = 0.4f;
		
		//keep into [-180, 180] degree
		float targetX = this.turretRotationVertical.eulerAngles.x;
		
		// Euler angles come back in 0 to 360, so both are wrapped to -180..180 first; a current
		// 350 and a head 20 become -10 and 20 and lerp to 2 rather than swinging through 180.
		if (headX > 180.0f)
		{
			headX -= 360.0f;
		}
		
		if (targetX > 180.0f)
		{
			targetX -= 360.0f;
		}
		
		float lerpX = Mathf.Lerp(targetX, headX, lerpSpeed);
		
		this.turretRotationVertical.eulerAngles = new Vector3(lerpX, this.turretRotationVertical.eulerAngles.y, this.turretRotationVertical.eulerAngles.z);
	}

	/// <summary>
	/// Unfolds the turret, shows the crosshair, sets the meter full and the button to the baton's
	/// charge, then fades the HUD in.
	/// </summary>
	public override void OnSlotted(StunBaton InStunBaton)
	{
		this.deployed = true;
		base.OnSlotted(InStunBaton);
		this.MyCrosshair.gameObject.SetActive(true);

		this.TurretToUpPositionEvent.Invoke();
		// Pitch is reset to level before the unfold animation starts.
		turretRotationVertical.localEulerAngles = Vector3.zero;
		anim.SetTrigger("Unfold");

		//Fill bar
		HUDMaterial.SetFloat("_Meter", 1);
		//Fill Button
		HUDMaterial.SetFloat("_Button", SlottedBaton.GetChargePercent());

		// Ready is announced at once on slotting, since the meter was just set full.
		this.TurretReadyToFireEvent.Invoke();

		this.UpdateHover(false, true);

		//Fade Color - button and meter
		if (ActiveFadeHUDRoutine != null)
		{
			StopCoroutine(ActiveFadeHUDRoutine);
		}
		ActiveFadeHUDRoutine = StartCoroutine(FadeHUDRoutine(true));
	}

	/// <summary>
	/// Folds the turret, hides the crosshair, stops the meter and flash coroutines and fades the
	/// HUD to black.
	/// </summary>
	public override void OnUnslotted()
	{
		deployed = false;
		base.OnUnslotted();
		this.turretRotationVertical.localEulerAngles = Vector3.zero;
		anim.SetTrigger("FoldDown");
		this.MyCrosshair.gameObject.SetActive(false);

		this.TurretToDownPositionEvent.Invoke();

		//Stop any flash
		if (ActiveFillMeterRoutine != null)
		{
			StopCoroutine(ActiveFillMeterRoutine);
		}
		if (ActiveFlashMeterRoutine != null)
		{
			StopCoroutine(ActiveFlashMeterRoutine);
		}
		if (ActiveFlashButtonsRoutine != null)
		{
			StopCoroutine(ActiveFlashButtonsRoutine);
		}
		// Handles are nulled after stopping so later code never stops a finished coroutine through
		// a stale handle.
		ActiveFillMeterRoutine = null;
		ActiveFlashMeterRoutine = null;
		ActiveFlashButtonsRoutine = null;
			
		//Fade Color - button and meter
		if (ActiveFadeHUDRoutine != null)
		{
			StopCoroutine(ActiveFadeHUDRoutine);
		}
		// The fade-out starts from the current colors, even if a fade-in was halfway through.
		ActiveFadeHUDRoutine = StartCoroutine(FadeHUDRoutine(false));
	}

	public override void OnPrimaryPressed()
	{
		base.OnPrimaryPressed();
		// The baton is charged before firing starts, so the first shot always goes out with a full
		// charge.
		this.SlottedBaton.FullyCharge();

		BeginFiring();
	}

	public override void OnPrimaryReleased()
	{
		base.OnPrimaryReleased();
		EndFiring();
	}

	void BeginFiring()
	{
		ContinueFiring = true;

		// A press while a burst is still running only sets ContinueFiring, so that burst keeps
		// going instead of a second one starting.
		if (ActiveFiringRoutine == null)
		{
			ActiveFiringRoutine = StartCoroutine(FiringRoutine());
		}
	}

	void EndFiring()
	{
		ContinueFiring = false;
	}

	IEnumerator FiringRoutine()
	{
		// The wait is built once from FireDuration, so a RateOfFire change takes effect on the
		// next burst.
		YieldInstruction WaitInstruction = new WaitForSeconds(FireDuration);

		bool FirstShot = true;
		// The first shot always fires, even on a tap released before the routine runs; after
		// release the loop ends only after the current wait elapses.
		while (this.BatonIsSlotted() && (FirstShot || ContinueFiring))
		{
			FireTurret();

			FirstShot = false;
			yield return WaitInstruction;
		}
		
		// Clearing the handle lets the next press start a new burst.
		ActiveFiringRoutine = null;
	}

	void FireTurret()
	{
		this.FireTurretEvent.Invoke();

		Ray FireRay = GetFireRay();
		RaycastHit HitInfo;

		// Triggers are ignored and the reach is only 60 units.
		bool HitSomething = Physics.SphereCast(FireRay, CastRadius, out HitInfo, FireCastDistance, FireRaycastMask, QueryTriggerInteraction.Ignore);
		if (HitSomething)
		{

			IProjectileTarget ProjectileTarget = GetProjectileTarget(HitInfo);

			if (ProjectileTarget != null)
			{
				this.HitInfo.Update(FireRay, HitInfo, ProjectileDamage);
				ProjectileTarget.ProjectileHit(this.HitInfo);

				PlayDartHitEffect(this.HitInfo);
			}
		}

		// A running fade is stopped so it cannot overwrite the colors set just below.
		if (ActiveFadeHUDRoutine != null)
		{
			StopCoroutine(ActiveFadeHUDRoutine);
			ActiveFadeHUDRoutine = null;
		}
		HUDMaterial.SetFloat("_Button", SlottedBaton.GetChargePercent());
		HUDMaterial.SetColor("_ButtonColor", HUDChargeColor);
		// The meter shows the no-charge color once the baton is empty.
		HUDMaterial.SetColor("_MeterColor", SlottedBaton.HasCharge() ? HUDChargeColor : HUDNoChargesColor);

		if (ActiveFillMeterRoutine != null)
		{
			StopCoroutine(ActiveFillMeterRoutine);
		}
		// The meter refills over exactly one fire interval and restarts on every shot.
		ActiveFillMeterRoutine = StartCoroutine(FillMeterRoutine(FireDuration));
	}

	void PlayDartHitEffect(ProjectileHitInfo HitInfo)
	{
		if (this.DartHitEffectPrefab == null)
		{
			return;
		}
		
		// The effect is spawned at the hit position with no rotation and no parent.
		Instantiate(this.DartHitEffectPrefab, HitInfo.HitPos, Quaternion.identity);
	}
	
	Ray GetFireRay()
	{
		Transform LeadCameraTransform = GameController.GetLeadCamera().transform;

		// The ray starts RaycastDistFromPlayer ahead of the camera, 2.3 units by default, so
		// anything closer than that can never be hit.
		Vector3 RayPoint = LeadCameraTransform.position + (LeadCameraTransform.forward * this.RaycastDistFromPlayer);
		Vector3 RayDir = LeadCameraTransform.forward;
 
		return new Ray(RayPoint, RayDir);
	}
	
	/// <summary>
	/// The collider is checked first, so a target component on a child collider wins over one on
	/// the Rigidbody's object.
	/// </summary>
	IProjectileTarget GetProjectileTarget(RaycastHit HitInfo)
	{
		Collider HitCollider = HitInfo.collider;
		if (HitCollider != null)
		{
			IProjectileTarget HitTarget = HitCollider.GetComponent<IProjectileTarget>();
			if (HitTarget != null)
			{
				return HitTarget;
			}
		}

		// Falls back to the Rigidbody for colliders that carry no target component themselves.
		Rigidbody HitBody = HitInfo.rigidbody;
		if (HitBody != null)
		{
			IProjectileTarget HitTarget = HitBody.GetComponent<IProjectileTarget>();
			if (HitTarget != null)
			{
				return HitTarget;
			}
		}

		return null;
	}

	IEnumerator FadeHUDRoutine(bool FadeIn)
	{
		// Starting from the current material colors keeps an interrupted fade from jumping.
		Color ButtonStartColor = this.HUDMaterial.GetColor("_ButtonColor");
		Color MeterStartColor = this.HUDMaterial.GetColor("_MeterColor");

		Color ButtonEndColor = FadeIn ? this.HUDChargeColor : Color.black;
		Color MeterEndColor = FadeIn ? this.HUDActivateColor : Color.black;
		// On fade-in the meter ends in the activate color if the baton has charge and the
		// no-charge color if not.
		if (FadeIn && SlottedBaton)
		{
			MeterEndColor = SlottedBaton.HasCharge() ? HUDActivateColor : HUDNoChargesColor;
		}

		float FadeTimer = 0.0f;
		// Lerp clamps Alpha, so overshooting 1 on the last frame is harmless; a fade time of zero
		// skips the loop and leaves the colors unchanged.
		while (FadeTimer < this.HUDFadeTime)
		{
			FadeTimer += Time.deltaTime;
			float Alpha = FadeTimer / this.HUDFadeTime;

			this.HUDMaterial.SetColor("_ButtonColor", Color.Lerp(ButtonStartColor, ButtonEndColor, Alpha));
			this.HUDMaterial.SetColor("_MeterColor", Color.Lerp(MeterStartColor, MeterEndColor, Alpha));

			yield return null;
		}

		ActiveFadeHUDRoutine = null;
	}

	IEnumerator FillMeterRoutine(float FillTime)
	{
		float FillTimer = 0.0f;
		while (FillTimer < FillTime)
		{
			FillTimer += Time.deltaTime;
			float Alpha = FillTimer / FillTime;

			this.HUDMaterial.SetFloat("_Meter", Alpha);

			yield return null;
		}

		// After a full refill with charge left, any meter flash is stopped, the meter turns the
		// activate color and ready is announced.
		if (this.SlottedBaton.HasCharge())
		{
			if (ActiveFlashMeterRoutine != null)
			{
				StopCoroutine(ActiveFlashMeterRoutine);
				ActiveFlashMeterRoutine = null;
			}
			
			this.HUDMaterial.SetColor("_MeterColor", HUDActivateColor);
			this.TurretReadyToFireEvent.Invoke();
		}

		ActiveFillMeterRoutine = null;
	}
	
	IEnumerator FlashMeterRoutine(int NumFlashes, float FlashTime)
	{
		Color StartColor = this.HUDChargeColor;
		if (SlottedBaton)
		{
			StartColor = SlottedBaton.HasCharge() ? HUDChargeColor : HUDNoChargesColor;
		}

		for (int FlashCounter = 0; FlashCounter < NumFlashes; ++FlashCounter)
		{
			float FlashTimer = 0.0f;
			while (FlashTimer < FlashTime)
			{
				FlashTimer += Time.deltaTime;
				float Alpha = FlashTimer / FlashTime;
				
				this.HUDMaterial.SetColor("_MeterColor", Color.Lerp(StartColor, Color.white, Mathf.Sin(Alpha * Mathf.PI)));
				yield return null;
			}
		}

		ActiveFlashMeterRoutine = null;
	}

	IEnumerator FlashButtonsRoutine(int NumFlashes, float FlashTime)
	{
		//Turn on buttons
		this.HUDMaterial.SetFloat("_Button", 1);

		for (int FlashCounter = 0; FlashCounter < NumFlashes; ++FlashCounter)
		{
			float FlashTimer = 0.0f;
			while (FlashTimer < FlashTime)
			{
				FlashTimer += Time.deltaTime;
				float Alpha = FlashTimer / FlashTime;
				
				this.HUDMaterial.SetColor("_ButtonColor", Color.Lerp(Color.black, Color.white, Mathf.Sin(Alpha * Mathf.PI)));
				yield return null;
			}
		}

		ActiveFlashButtonsRoutine = null;
	}
	//ball and stick
	//based on control method, x axis will be rotated for follower 
	//array up vector for ball and stick

	void UpdateTurretHeadingRotation()
	{
		// The heading copies the control node's world rotation each frame.
		turretHeadingRotation.rotation = ControllerNode.rotation;
		
		if (CurrentControlMethod == ControlMethod.HeadTracking)
		{
			// Head tracking adds a 90 degree turn about the local x axis on top of the copied
			// rotation.
			turretHeadingRotation.Rotate(Vector3.right, 90, Space.Self); //90 degree rotation for align head
		}
	}

	bool ControllerNodeIsWithinHeadingBoundary()
	{
		float upDot = Vector3.Dot(ControllerNode.up, Vector3.up);
		const float DOT_THRESHOLD = 0.2f;
		// A dot of 0.2 corresponds to about 78.5 degrees between the node's up and world up.
		return upDot > DOT_THRESHOLD;
	}

	float GetAngleRelativeToView()
	{
		const float YValue = 0.0f;

		Vector3 CamForward = WadeUtils.SetY(GameController.GetVisualHeadingNode().position - GameController.GetCamTransform().position, YValue).normalized;
		Vector3 ControllerForward = WadeUtils.SetY(GameController.GetControllerHeadingNode().position - GameController.GetControllerNode().position, YValue).normalized;

		return Vector3.Angle(CamForward, ControllerForward);
	}

	Vector3 GetTurretToHeadingHorizontal()
	{
		return (new Vector3(turretHeading.position.x, turretHeadingRotation.position.y, turretHeading.position.z) - turretHeadingRotation.position).normalized;
	}

	Vector3 GetTurretToHeadingVertical()
	{
		return (new Vector3(turretHeadingRotation.position.x, turretHeading.position.y, turretHeading.position.z) - turretHeadingRotation.position).normalized;
	}

	Vector3 GetBarrelHeadingHorizontal()
	{
		return turretRotationHorizontal.forward;
	}

	Vector3 GetBarrelHeadingVertical()
	{
		return (new Vector3(turretRotationVertical.position.x, MyCrosshair.transform.position.y, MyCrosshair.transform.position.z) - turretRotationVertical.position).normalized;
	}

	Transform GetControlMethod(ControlMethod controlMethod)
	{
        switch (controlMethod)
		{
			case ControlMethod.ControllerRotation : return GameController.GetControllerNode();
			case ControlMethod.HeadTracking:        return GameController.GetAlpsHead();
            // Unknown values return null, which stops aiming in LateUpdate.
            default: return null;
        }
	}
	
	/// <summary>
	/// Reads pitch from the editor rift camera in that camera setup and from the head node
	/// otherwise; the 0 to 360 result is wrapped later in SetVerticalFollow.
	/// </summary>
	float GetLookRotationX()
	{
		Transform HeadNode = null;

		if (Singleton<GameController>.Instance.CameraSetup == GameController.CameraSystem.EditorRift)
		{
			HeadNode = GameController.GetEditorRiftCam().transform;
		}
		else
		{
			HeadNode = GameController.GetAlpsHead().transform;
		}

		return HeadNode.eulerAngles.x;
	}
}
