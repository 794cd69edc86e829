using UnityEngine;

public class BasicDrive : MonoBehaviour {

    private float rate;

	// Use this for initialization
	void Start ()
    {
        rate = -1.5f;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Turns about the local X axis by -1.5 degrees per second, independent of frame rate.
        transform.Rotate(new Vector3(rate * Time.deltaTime, 0, 0));
    }
}
