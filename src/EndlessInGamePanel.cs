/*
 * A UIPanel subtype whose Start and Update hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessInGamePanel : UIPanel {
	private void Start () {
	
	}
	
	private void Update () {
	
	}
}
