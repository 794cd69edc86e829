/*
 * Logs the object's name and world position at most about once per second of scaled time.
 */
using UnityEngine;
public class LogPosition : MonoBehaviour
{
  private float timer;
  private float timeThreshold = 1f;

  void Update()
  {
    if (Time.time > timer + timeThreshold)
    {
      timer = Time.time;
      Debug.Log("LogPos " + gameObject.name + ": " + transform.position);
    }
  }
}
