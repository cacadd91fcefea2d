/*
 * Runs in edit mode. The randomize checkbox works as a one-shot button that turns the object to a
 * random yaw.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VegetationRandomizer : MonoBehaviour {
    public bool showGizmos = false;
    public bool randomize = false;
    public Color gizmoColor = Color.green;

    // Update is called once per frame
    void Update() {
        if (randomize) {
            Randomize();
            randomize = false;
        }
    }

    /// <summary>
    /// Picks a yaw from 0 to 360 and keeps the x and z angles. isStatic is cleared while rotating
    /// and restored afterwards.
    /// </summary>
    public void Randomize() {
        bool wasStatic = this.gameObject.isStatic;
        this.gameObject.isStatic = false;

        float angle = Random.Range(0f, 360f);
        Vector3 rot = transform.rotation.eulerAngles;
        rot.y = angle;
        transform.rotation = Quaternion.Euler(rot);

        this.gameObject.isStatic = wasStatic;
    }

    /// <summary>
    /// Draws a sphere of radius 1 in gizmoColor while showGizmos is set.
    /// </summary>
    void OnDrawGizmos() {
        if (!showGizmos) {
            return;
        }
        Gizmos.color = gizmoColor;
        Gizmos.DrawSphere(transform.position, 1f);
    }
}
