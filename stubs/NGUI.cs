// Stand-in for NGUI, the game's user-interface library: only the widgets and calls the scripts use.
// Nothing is drawn: a label keeps its text, a sprite its fill amount, a panel its enabled flag,
// and a tweener its running time, telling its receiver when the time is up.
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public float fillAmount = 1;
}

public class UIPanel : MonoBehaviour { }

/// <summary>
/// Runs while enabled; Play enables it, and at the end of duration it disables itself and sends
/// callWhenFinished to eventReceiver.
/// </summary>
public class UITweener : MonoBehaviour
{
	public float duration = 1;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float elapsed;

	public void ResetToBeginning() => elapsed = 0;
	public void Play() => enabled = true;

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < duration) return;
		elapsed = duration;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
	}
}

public static class NGUITools
{
	public static Camera FindCameraForLayer(int layer) =>
		Object.FindObjectsOfType<Camera>().FirstOrDefault(c => (c.cullingMask & (1 << layer)) != 0);
}
