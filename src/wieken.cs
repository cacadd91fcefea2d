/*
 * Spins this object about its local z axis every frame.
 */
using UnityEngine;

public class wieken : MonoBehaviour {
    public float speed = 4f;

    void Update() {
        // Adds speed degrees per frame, so the default 4 turns four degrees.
        transform.Rotate(0f, 0f, speed);
    }
}
