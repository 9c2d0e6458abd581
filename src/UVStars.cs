/*
 * A star field that scrolls its texture sideways. Jump eases the scroll speed up and the
 * horizontal tiling down, and SlowDown, called 5 seconds later, eases both back. Each ease is a
 * coroutine that moves its value linearly by its change factor per second and stops on the target.
 */
using UnityEngine;
using System.Collections;

public class UVStars : MonoBehaviour {
	
	public float offset = 0f;
	private float currentSpeed = 0f;
	private float currentTiling = 0f;
	public float slowScrollSpeed = 0.2f;
	public float fastScrollSpeed = 0.4f;
	public float slowTiling = 10f;
	public float fastTiling = 0.1f;
	public float yTiling = 10f;
	public float speedChangeFactor = 0.1f;
	public float tilingChangeFactor = 10f;
	
	// Use this for initialization
	void Start () {
		currentSpeed = slowScrollSpeed;
		currentTiling = slowTiling;
	}
	
	// Update is called once per frame
	void Update () {
		// The offset wraps by one in each frame where it passes 1, which keeps it near the range 0
		// to 1.
		offset += Time.deltaTime * currentSpeed;
		if(offset > 1) {
			offset--;
		}
		
		renderer.material.SetTextureOffset ("_MainTex", new Vector2(offset, 0));
		renderer.material.SetTextureScale ("_MainTex", new Vector2(currentTiling, yTiling));


	}

	public void Jump()
	{
		// With the defaults, speed goes from 0.2 to 0.4 at 0.1 per second, taking 2 seconds, and
		// tiling goes from 10 to 0.1 at 10 per second, taking about 1 second.
		StartCoroutine(ChangeSpeed(fastScrollSpeed));
		StartCoroutine(ChangeTiling(fastTiling));
		Invoke("SlowDown", 5f);
	}

	public void SlowDown()
	{
		StartCoroutine(ChangeSpeed(slowScrollSpeed));
		StartCoroutine(ChangeTiling(slowTiling));
	}

	IEnumerator ChangeSpeed(float targetSpeed)
	{
		while(true) {
			// The direction is checked again every frame, and the value is clamped to the target
			// once it crosses it.
			if(targetSpeed > currentSpeed) {
				currentSpeed += speedChangeFactor * Time.deltaTime;
				if(currentSpeed >= targetSpeed) {
					currentSpeed = targetSpeed;
					yield break;
				}
			} else {
				currentSpeed -= speedChangeFactor * Time.deltaTime;
				if(currentSpeed <= targetSpeed) {
					currentSpeed = targetSpeed;
					yield break;
				}
			}
			yield return null;
		}
	}

	IEnumerator ChangeTiling(float targetTiling)
	{
		while(true) {
			if(targetTiling > currentTiling) {
				currentTiling += tilingChangeFactor * Time.deltaTime;
				if(currentTiling >= targetTiling) {
					currentTiling = targetTiling;
					yield break;
				}
			} else {
				currentTiling -= tilingChangeFactor * Time.deltaTime;
				if(currentTiling <= targetTiling) {
					currentTiling = targetTiling;
					yield break;
				}
			}
			yield return null;
		}
	}
}
