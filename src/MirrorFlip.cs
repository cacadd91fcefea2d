/*
 * Holds inspector settings for a mirror HUD element and overrides none of HUDElement's drawing or
 * input.
 */
using UnityEngine;

public class MirrorFlip : HUDElement {
	public KeepSide keep;
	public AspectAlign alignX;
	public Rect camPosition;
	public Texture2D stop;
	public Texture2D police;
	public float aspect = 4f;
	public AspectAlign alignY = AspectAlign.min;
}
