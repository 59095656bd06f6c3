/*
 * Scrolls the renderer's main texture diagonally, adding a twentieth of each fixed step's time to
 * both offsets.
 */
using UnityEngine;

public class WaterScroll : MonoBehaviour {
	public Renderer rend;

	float t;

	void FixedUpdate () {
		t += Time.deltaTime/20;
		rend.material.mainTextureOffset = new Vector2(t, t);
	}
}
