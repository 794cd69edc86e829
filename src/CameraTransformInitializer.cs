/*
 * Five frames after start, moves the shared game camera to CameraLocation and turns it to
 * CameraRotation's yaw, corrected by the VR head's local yaw. If a ControlSaber exists, the
 * horizontal angle between the camera's old and new facing is passed to it as a signed heading
 * change. Either target may be left unset, and that step is then skipped.
 */
using UnityEngine;
using System.Collections;

public class CameraTransformInitializer : MonoBehaviour
{	
	public Transform			CameraLocation;
	public Transform			CameraRotation;
	
	void Start()
	{
		StartCoroutine( InitializeCamera() );
	}

	private IEnumerator InitializeCamera()
	{
		// Five single-frame yields delay placement so that the camera and head objects read below
		// are taken as they stand five frames after this Start.
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;

		Transform BaseCameraTransform		= GameController.GetCamTransform();
        
		if(CameraLocation)
		{
			BaseCameraTransform.position	= CameraLocation.position;		
		}

		if(CameraRotation)
		{
            Transform VRCameraTransform = GameController.GetAlpsHead().transform;
            Quaternion OldRotation = BaseCameraTransform.rotation;

            Quaternion NewRotation = new Quaternion();

            //For Vive, Go Kart we want to consider VR camera's local rotation as well
            //VRCameraTransform.localRotation.eulerAngles being added for this
            NewRotation.eulerAngles     = new Vector3(   0.0f, 
                                                    CameraRotation.rotation.eulerAngles.y - VRCameraTransform.localRotation.eulerAngles.y, 
                                                    0.0f );

			BaseCameraTransform.rotation		= NewRotation;
			
			if(Singleton<ControlSaber>.DoesExist())
			{
				Vector3 OldRotationDirection	= OldRotation * Vector3.forward;
				Vector3 NewRotationDirection	= NewRotation * Vector3.forward;

				// Flattening both directions measures only the turn about the vertical axis, since
				// the old rotation may include pitch.
				OldRotationDirection.y			= 0.0f;
				NewRotationDirection.y			= 0.0f;
				
				float AngleBetweenVectors		= Vector3.Angle(OldRotationDirection, NewRotationDirection);
				Vector3 RotationCrossProduct	= Vector3.Cross( OldRotationDirection, NewRotationDirection );
				// Vector3.Angle is unsigned, so the cross product's y sign picks the direction.
				// Example: old forward (0,0,1), new (1,0,0) gives angle 90 and cross (0,1,0), so
				// -90 is passed.
				float DirectionScalar			= (RotationCrossProduct.y > 0.0f) ? -1.0f : 1.0f;

				Singleton<ControlSaber>.Instance.AdjustBaseHeading(AngleBetweenVectors * DirectionScalar);
			}
		}
	}
}
