/*
 * Draws a sphere of radius 1 at this object in gizmoColor in the editor, while showGizmo is set.
 */
using UnityEngine;

public class ShowGizmos : MonoBehaviour {
    public bool showGizmo = true;
    public Color gizmoColor = Color.white;

    void OnDrawGizmos() {
        if (!showGizmo) {
            return;
        }
        Gizmos.color = gizmoColor;
        Gizmos.DrawSphere(transform.position, 1f);
    }
}
