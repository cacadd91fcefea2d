/*
 * Sets the texture tiling so the texture keeps its real-world aspect. Example: localScale (2.56,
 * 0.16) with the default size (1.28, 0.16) gives 2.56 / (1.28 * 1) = 2 tiles along x.
 */
using UnityEngine;

public class MatchTextureSize : MonoBehaviour {
	public bool xAxis = true;
	public Vector2 realWorldTextureSize = new Vector2(1.28f,0.16f);
	
	void Start () {
		if(xAxis)
			renderer.material.mainTextureScale = new Vector2(transform.localScale.x / (realWorldTextureSize.x*(transform.localScale.y/realWorldTextureSize.y)),1);
		else
			renderer.material.mainTextureScale = new Vector2(1, transform.localScale.y / (realWorldTextureSize.y*(transform.localScale.x/realWorldTextureSize.x)));
	}
	
}
