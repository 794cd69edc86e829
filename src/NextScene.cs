/*
 * Loads the named scene through GameController as soon as this object starts.
 */
using UnityEngine;

public class NextScene : MonoBehaviour
{	
	
	[SerializeField] private string nextSceneName;
	
	void Start()
	{
		GameController.GameLoadScene(nextSceneName);
	}

}
