/*
 * Static events for debug text and controller Euler angles, fired through Fire methods that invoke
 * an event only when it has subscribers.
 */
using UnityEngine;

public class GameEvents : MonoBehaviour
{
    public delegate void SendDebugOutputDelegate(string debugText);
    public delegate void SendControllerEulerAnglesDelegate(Vector2 value);
    
    public static event SendDebugOutputDelegate SendDebugOutput;
    public static event SendControllerEulerAnglesDelegate SendControllerEulerAngles;

    public static void FireSendDebugOutput(string debugText)
    {
        // An event with no subscribers is null, and invoking it would throw a
        // NullReferenceException.
        if(SendDebugOutput != null)
        {
            SendDebugOutput(debugText);
        }
    }

    public static void FireSendControllerEulerAngles(Vector2 value)
    {
        if(SendControllerEulerAngles != null)
        {
            SendControllerEulerAngles(value);
        }
    }
}
