using UnityEngine;

public class AutoUpdatePath : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Rescans the whole graph every 0.25 seconds so paths follow doors and moving objects.
		InvokeRepeating("UpdatePath", 0.5f, 0.25f);
	}
	
	void UpdatePath(){
		AstarPath.active.Scan();
	}
}
