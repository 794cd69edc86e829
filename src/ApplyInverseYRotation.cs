/*
 * Each frame, sets this object's local rotation to the negated local yaw of another transform.
 */
using UnityEngine;

public class ApplyInverseYRotation : MonoBehaviour
{
	public Transform			rotationToInverseTx;
		
	void Update()
	{
		transform.localRotation		= Quaternion.Euler( 0, -rotationToInverseTx.localRotation.eulerAngles.y, 0);
	}
}
