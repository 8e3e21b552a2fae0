/*
 * Scrolls the texture of this object's renderer each frame, ySpeed texture lengths a second along v.
 */
using UnityEngine;

public class TextureScrolling : MonoBehaviour {

	public float ySpeed = 1.0f;

	void Update () {
		if(renderer != null){
			Vector2 offset = renderer.material.mainTextureOffset;
			renderer.material.mainTextureOffset = new Vector2(offset.x, offset.y + ySpeed * Time.deltaTime);
		}
	}
}
