/*
 * A serializable pair of center and size that Unity can store in fields.
 */
using UnityEngine;

[System.Serializable]
public class SerializedBounds{
	public Vector3 center;
	public Vector3 size;
}
