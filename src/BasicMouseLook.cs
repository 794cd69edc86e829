/*
 * Turns the object each frame by the mouse axes scaled by lookSpeed while also rotating against
 * its current roll.
 */
using UnityEngine;

public class BasicMouseLook : MonoBehaviour
{
    public  float       lookSpeed = 10.0f;

    private Vector3     localAnglesTemp;
		
	void Start()
	{
	    localAnglesTemp = new Vector3();
	}
	
	void Update()
	{
	    localAnglesTemp.y   = Input.GetAxis("Mouse X") * lookSpeed;
	    localAnglesTemp.x   = -Input.GetAxis("Mouse Y") * lookSpeed;
	    // Feeding back the negated current roll turns against any roll that builds up from the
	    // combined yaw and pitch turns.
	    localAnglesTemp.z   = -transform.localEulerAngles.z;
	    transform.Rotate(localAnglesTemp);
	}
}
