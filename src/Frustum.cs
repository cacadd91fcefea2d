/*
 * Computes the near-plane extents of a symmetric perspective frustum from a vertical field of view
 * in degrees and an aspect ratio.
 */
using UnityEngine;

public struct Frustum {
    public float top, bottom, left, right, near, far;

	public Frustum (float fov, float aspect, float nr, float fr) {
		near = nr;
		far = fr;
		
		top = near * Mathf.Tan(fov * Mathf.Deg2Rad * 0.5f);
		bottom = -top;
		left = bottom * aspect;
		right = top * aspect;
	}
}
