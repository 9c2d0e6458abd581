/*
 * A HUD marker that follows a world object by projecting it through the main camera into the GUI
 * camera's space, raised by HeightOffset, with a fill sprite that shows progress from 0 to 1.
 */
using UnityEngine;

public class SubsystemIcon : MonoBehaviour {

	public GameObject FollowTarget;
	public float HeightOffset = 0.1f;
	Camera WorldCam;
	Camera GUICam;
	public UISprite Progress;
	// Use this for initialization
	void Start () {
		GUICam = NGUITools.FindCameraForLayer(12);
		WorldCam = GameObject.Find("Main Camera").camera;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 ScreenPos = WorldCam.WorldToScreenPoint(FollowTarget.transform.position);
		transform.position = GUICam.ScreenToWorldPoint(ScreenPos) + new Vector3(0,HeightOffset);
	}

	public void SetProgress(float progress) {
		Progress.fillAmount = progress;
	}

}
