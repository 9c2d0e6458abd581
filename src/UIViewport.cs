using UnityEngine;

/// <summary>
/// This script, when attached to a camera that also has a Camera component, makes it so that
/// whatever objects are placed as children of this object (even if outside of its view) will
/// appear as if they are part of the viewport specified on this camera.
///
/// This is done by determining the screen position of the 'topLeft' and 'bottomRight' transforms
/// specified on this script, comparing that to where the same points actually are as seen by a
/// camera specified in the 'sourceCamera' field and calculating its offset and scale. This
/// information is then used to set the camera's rect.
/// 
/// Whether the camera is orthographic or perspective doesn't matter. The topLeft and bottomRight
/// are not real transforms -- they are only used to determine the size of the viewport.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	// Private variables
	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so the bottom-right point gives the rect's y. On a 1000x500
			// screen, tl at (100,400) and br at (300,100) give rect (0.1, 0.2, 0.2, 0.6).
			Rect rect = new Rect(
				tl.x / Screen.width,
				br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height);

			// fullSize is the orthographic size at full screen height; a 0.6-high rect gets 0.6 ×
			// fullSize.
			float size = fullSize * rect.height;

			// Assigns only on change, since this runs every frame and also in edit mode.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
