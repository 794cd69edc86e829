/*
 * Each frame, casts a ray from the object named Lightsaber along its up axis. On a hit, it moves
 * here and draws the LineRenderer from the ray origin to the hit point.
 */
using UnityEngine;

public class CrossHairController : MonoBehaviour
{
	// Update is called once per frame
	void Update () 
    {
      if (GameObject.Find("Lightsaber") != null)
      {
        Ray LaserDirection = new Ray(GameObject.Find("Lightsaber").transform.position, GameObject.Find("Lightsaber").transform.up);
        RaycastHit lHit;
        if (Physics.Raycast(LaserDirection, out lHit))
        {
          transform.position = lHit.point;
          GetComponent<LineRenderer>().SetPosition(0, LaserDirection.origin);
          GetComponent<LineRenderer>().SetPosition(1, lHit.point);

        }
      }
	}
}
