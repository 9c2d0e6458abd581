using UnityEngine;

public class MainMusic : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Keeps the music playing across scene loads.
		DontDestroyOnLoad(gameObject);
	}
}
