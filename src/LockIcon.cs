/*
 * An NGUI lock marker that tracks a world object on screen and fades in or out through its
 * UITweener components, using the first to show and the second to hide.
 */
using UnityEngine;

public class LockIcon : MonoBehaviour {

	public GameObject FollowTarget;
	Camera WorldCam;
	Camera GUICam;
	public bool locked;
	// Use this for initialization
	void Start () {
		GUICam = NGUITools.FindCameraForLayer(12);
		WorldCam = GameObject.Find("Main Camera").camera;
		if(locked){
			transform.localScale = Vector3.one;
		}
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 ScreenPos = WorldCam.WorldToScreenPoint(FollowTarget.transform.position);
		// The target goes from a main-camera world point to the screen, then back into the GUI
		// camera's space, raised by 0.15 units.
		transform.position = GUICam.ScreenToWorldPoint(ScreenPos) + new Vector3(0,0.15f);
	}

	public void ShowLock()
	{
		GetComponent<UIPanel>().enabled = true;
		UITweener[] tweeners = GetComponents<UITweener>();
		foreach(UITweener tween in tweeners) {
			tween.ResetToBeginning();
		}
		tweeners[0].Play();
		locked = true;
	}
	
	public void HideLock()
	{
		UITweener[] tweeners = GetComponents<UITweener>();
		tweeners[1].Play();
		locked = false;
	}

	public void ToggleLock(bool lockd)
	{
		if(!lockd) {
			// Hiding is skipped once the panel has been disabled.
			if(GetComponent<UIPanel>().enabled) {
				HideLock();
			}
		} else {
			ShowLock();
		}
	}

	public void FinishedHide()
	{
		GetComponent<UIPanel>().enabled = false;
	}
}
