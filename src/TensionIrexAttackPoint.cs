/*
 * Marks an attack point with optional left and right neighbours that callers can walk or pick
 * between. It joins LaneManager's registry while enabled and leaves it when disabled, and draws an
 * orange sphere gizmo resting on its origin.
 */
using UnityEngine;

public class TensionIrexAttackPoint : MonoBehaviour
{
	[SerializeField]
	TensionIrexAttackPoint _Left;
	[SerializeField]
	TensionIrexAttackPoint _Right;

	public TensionIrexAttackPoint Left { get { return _Left; } }
	public TensionIrexAttackPoint Right { get { return _Right; } }
	/// <summary>
	/// Random.value above 0.5 picks _Left, otherwise _Right, so each side comes up about half the
	/// time.
	/// </summary>
	public TensionIrexAttackPoint RandomLeftRight { get { return Random.value > 0.5f ? _Left : _Right; } }

	void OnEnable()
	{
		LaneManager.RegisterIrexAttackPoint(this);

	}

	void OnDisable()
	{
		LaneManager.DeregisterIrexAttackPoint(this);

	}

	void DrawGizmo(bool Selected)
	{
		float Radius = 0.3f;
		
		Color C = new Color(1, 0.64f, 0f, 1f);
		Vector3 DrawPos = Vector3.up * Radius;
		C.a = Selected ? 0.3f : 0.1f; Gizmos.color = C;
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawSphere(Vector3.zero + DrawPos, Radius);
		C.a = Selected ? 0.5f : 0.2f; Gizmos.color = C;
		Gizmos.DrawWireSphere(Vector3.zero + DrawPos, Radius);
	}

	public void OnDrawGizmos()
	{
		DrawGizmo(false);
	}

	public void OnDrawGizmosSelected()
	{
		DrawGizmo(true);
	}
}
