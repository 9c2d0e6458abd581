/*
 * Keeps a speech label over a world object each frame by projecting the object's position through
 * the main camera onto the GUI camera, raised slightly.
 */
using UnityEngine;

public class Bubble : MonoBehaviour {

    public GameObject FollowTarget;
    public UILabel Label;
	// Use this for initialization
    private Camera WorldCam;
    private Camera GUICam;
	void Start () {
        GUICam = NGUITools.FindCameraForLayer(12);
        WorldCam = GameObject.Find("Main Camera").camera;
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 viewPoint = WorldCam.WorldToScreenPoint(FollowTarget.transform.position);
        transform.position = GUICam.ScreenToWorldPoint(viewPoint) + new Vector3(0f, 0.1f);
	}

    public void ShowMessage(string bubbleText)
    {
        Label.text = bubbleText;

        // Every tweener on this object restarts from its beginning, so each new message replays
        // the same show animation.
        foreach (UITweener tween in GetComponents<UITweener>())
        {
            tween.ResetToBeginning();
            tween.Play();
        }
    }
}
