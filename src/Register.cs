/*
 * Pairs a transform with a colour and an indicator texture, all set by the constructor.
 */
using UnityEngine;

internal class Register{
    public Transform transform;
    public Color  color;
	public Texture2D indicator;
    public Register(Transform t, Color c, Texture2D indi){
        transform = t;
        color = c;
		indicator = indi;
    }
}
