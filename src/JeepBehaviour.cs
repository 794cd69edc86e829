/*
 * Base jeep-side behaviour for a chasing enemy. It holds the enemy's status, vehicle and chosen
 * jump point, and gives helpers for picking the nearest jump point, an iTween hop, in-air steering
 * toward the landing point and a turn value for the animator. Awake caches the ChaseEnemy and
 * Start fires InitEvent. Subclasses supply ForceToLandPoint and decide when the helpers run.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Events;

// monobehaviour containing basic features of the jeep

public abstract class JeepBehaviour : CacheBehaviour 
{

	/// <summary>
	/// States the enemy can be in; this class only stores the value through CurrentStatus.
	/// </summary>
	public enum Status
	{
		Chasing,
		BreakingOut,
		JumpToVehicle,
		AirbornJumping,
		OnVehicle,
		Dead,
		Retreating,
		Climbing,
		Rearing,
		KnockedDown,
	};
	
	protected ChaseEnemy MyEnemy;
	
	protected VehicleJumpPoint MyVehicleJumpPoint;
	/// <summary>
	/// Easing out on the way up and in on the way down makes the hop slow at its peak.
	/// </summary>
	private iTween.EaseType UpwardJumpEaseType = iTween.EaseType.easeOutCubic;
	private iTween.EaseType DownwardLandEaseType = iTween.EaseType.easeInCubic;
	protected float UpJumpAmount = 0.35f;
	
	[SerializeField]
	private UnityEvent InitEvent = new UnityEvent();
	[SerializeField]
	protected UnityEvent LandOnVehicleEvent = new UnityEvent();
	[SerializeField]
	protected UnityEvent AttackEvent = new UnityEvent();

	protected float AttackTimer = 0.0f;
	protected float FirstAttackTime = 2f;
	protected float FollowUpAttackTime = 3f;

	// reference to the chase vehicle
	[System.NonSerialized]
	public ChaseVehicle MyVehicle;
	
	[System.NonSerialized]
	public bool SpeedUpFromRecover;
	
	public Status CurrentStatus
	{
		get
		{
			return _currentStatus;
		}
		set
		{
			_currentStatus = value;
		}
	}
	private Status _currentStatus;

	protected bool FirstAttackComplete; 

	[System.NonSerialized]
	public bool InHitReact;

	private bool AllowInAirPush;

	void Awake()
	{
		MyEnemy = GetComponent<ChaseEnemy>();
	}

	protected virtual void Start()
	{
		InitEvent.Invoke();
	}

	private void CheckIfJumpPointTaken()
	{
		// Re-picks only when a jump point was already chosen.
		if(MyVehicleJumpPoint != null)
		{
			GetClosestAvailableJumpPoint();
		}
	}

	protected virtual void GetClosestAvailableJumpPoint()
	{
		float distance = 1000f; //start at high number so we can find the one that's closest.
		int index = -1;
		// Only points whose AtLocation is empty qualify. If none is nearer than 1000 units, the
		// current choice is kept.
		for(int i = 0; i < MyVehicle.JumpPointGroup.Length; ++i)
		{
			if(MyVehicle.JumpPointGroup[i].AtLocation == null)
			{
				float measuredDistance = Vector3.Distance(transform.position, MyVehicle.JumpPointGroup[i].transform.position);
				if(measuredDistance < distance)
				{
					index = i;
					distance = measuredDistance;
				}
			}
		}

		//this means an empty jump spot was found
		if(index != -1)
		{
			MyVehicleJumpPoint = MyVehicle.JumpPointGroup[index];
		}
	}
	
	public virtual void ChangeFollowTargetToJumpPoint()
	{
		float distance = 1000f; //start at high number so we can find the one that's closest.
		int index = -1;
		// Unlike GetClosestAvailableJumpPoint, this considers every jump point, occupied or not.
		for(int i = 0; i < MyVehicle.JumpPointGroup.Length; ++i)
		{
			float measuredDistance = Vector3.Distance(transform.position, MyVehicle.JumpPointGroup[i].transform.position);
			if(measuredDistance < distance)
			{
				index = i;
				distance = measuredDistance;
			}
		}
		
		//init it to the one that's at it's shortest distance
		MyVehicleJumpPoint = MyVehicle.JumpPointGroup[index];
	}
	
	public abstract void ForceToLandPoint();
	
	public IEnumerator SendUpAndDown()
	{
		// Rises UpJumpAmount above the current height over 0.4 s. After 0.5 s a second tween drops
		// the object to world y = 0 over 0.5 s.
		float currentY = transform.position.y;
		iTween.MoveTo(gameObject, iTween.Hash("y", UpJumpAmount + currentY, 
		                                               "time", 0.4f, 
		                                               "isLocal", false,
		                                               "easeType", UpwardJumpEaseType, 
		                                               "oncomplete", "PerformDownwardLand",
		                                               "oncompletetarget", gameObject));
		yield return new WaitForSeconds(0.5f);
		iTween.MoveTo(gameObject, iTween.Hash("y", 0f, 
		                                               "time", 0.5f, 
		                                               "isLocal", false,
		                                               "easeType", DownwardLandEaseType));
		
	}
	
	public void ClearVehicleJumpPoint()
	{
		// Clearing AtLocation makes the point available again to GetClosestAvailableJumpPoint.
		if(MyVehicleJumpPoint)
			MyVehicleJumpPoint.AtLocation = null;
		MyVehicleJumpPoint = null;
	}

	public float TurnInPlaceTowardTarget(Vector3 pos)
	{
		Vector3 forward = transform.forward;
		Vector3 vectorToPos = (pos - transform.position).normalized;
		// Replacing the y with forward's y keeps the angle roughly horizontal.
		vectorToPos = new Vector3(vectorToPos.x, forward.y, vectorToPos.z);
		
		float angleToTurn = Vector3.Angle(forward, vectorToPos);
		// In Unity's left-handed axes, a positive y here means the target is to the right.
		float turnDirection = Vector3.Cross(forward, vectorToPos).y;
		
		if(turnDirection > 0)
			turnDirection = 1;
		else if (turnDirection < 0)
			turnDirection = -1;
		
		angleToTurn *= turnDirection;
		
		float turnValue = 0;
		// a turn of zero-to-ninety is divided by ninety
		turnValue = angleToTurn / 90;
		// clamp between -1 and 1
		turnValue = Mathf.Clamp(turnValue, -1, 1);
        return turnValue;
	}
	
	protected void PushTowardLandPoint()
	{
		// Does nothing until SetInAirPush has been called; nothing in this class clears the flag.
		if(AllowInAirPush && MyVehicleJumpPoint != null)
		{
			Vector3 pos = MyVehicleJumpPoint.transform.position;
			Vector3 delta = pos - transform.position;
			float distance = Vector3.Distance(pos, transform.position);
			// Delta already grows with distance and is multiplied by it again, so speed is 9 times
			// distance squared. At 0.5 m that is 2.25 m/s.
			transform.Translate(delta * Time.deltaTime * 9 * distance, Space.World);
		}
	}
	
	public void WaitThenSetTurnZero(Animator anim, float delay)
	{
		StartCoroutine(WaitThenSetTurnZeroCoroutine(anim, delay));
	}
	
	private IEnumerator WaitThenSetTurnZeroCoroutine(Animator anim, float delay)
	{
		// Waits one and a half times the delay, so 2 s becomes 3 s, before zeroing the animator's
		// movement_turn.
		yield return new WaitForSeconds(delay * 1.5f);
		
		anim.SetFloat("movement_turn", 0f);
	}
	
	public void SetInAirPush()
	{
		AllowInAirPush = true;
	}
	
	public void OnFinishedTurn()
	{
	}
}
