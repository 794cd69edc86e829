/*
 * Prints "Class Function: Message" to the Unity console, but only when TutorialLogsOn is set or
 * ForceLog is passed.
 */
using UnityEngine;

public class TutorialLog {
	public static bool TutorialLogsOn = false;
	
	public static void Log( string Class, string Function, string Message, bool ForceLog = false )  {
		if( TutorialLogsOn || ForceLog ) {
			Debug.Log( Class + " " + Function + ": " + Message );
		}
	}
}
