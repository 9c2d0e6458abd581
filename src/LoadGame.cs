/*
 * Switches to the scene named Main through Application.LoadLevel when GoToGame is called.
 */
using UnityEngine;

public class LoadGame : MonoBehaviour {

	public void GoToGame()
	{
		Application.LoadLevel("Main");
	}
}
