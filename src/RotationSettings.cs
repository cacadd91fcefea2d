/*
 * Serializable rotation angle and pivot settings; the pivot defaults to (0.5, 0.5).
 */
using UnityEngine;

[System.Serializable]
public class RotationSettings {
	public float angle = 0;
	public PivotType type = PivotType.fixedAlign;
	public Vector2 pivot = new Vector2(0.5f, 0.5f);
}
