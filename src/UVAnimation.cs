/*
 * Scrolls the main texture vertically at scrollSpeed per second and wraps the offset; for example,
 * 1.02 becomes 0.02.
 */
using UnityEngine;

public class UVAnimation : MonoBehaviour {

	public float offset = 0f;
	public float scrollSpeed = 1f;
	
	// Update is called once per frame
	void Update () {
		offset += Time.deltaTime * scrollSpeed;
		if(offset > 1) {
			offset--;
		}
		
		renderer.material.SetTextureOffset ("_MainTex", new Vector2(0, offset));
	}
}
