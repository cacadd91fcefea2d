/*
 * Reads currentZone from the scene's CollisionHandling and shows 30, 50 or 80 when the zone is
 * less than 5 away from that value. For example, 48 shows "50" and 40 shows nothing (null).
 * fullText wraps the number in a label with units.
 */
using UnityEngine;

public class SpeedNotification : HUDDisplay {
    public bool fullText;
    CollisionHandling ch;

    protected override void Init() {
        ch = (CollisionHandling)FindObjectOfType(typeof(CollisionHandling));
    }

    protected override string GetDisplayValue() {
        string result = null;
        if (Mathf.Abs(ch.currentZone - 30f) < 5f) {
            result = "30";
        }
        if (Mathf.Abs(ch.currentZone - 50) < 5) {
            result = "50";
        }
        if (Mathf.Abs(ch.currentZone - 80) < 5) {
            result = "80";
        }
        if (result != null && fullText) {
            result = "Limiet: " + result + " km/u";
        }
        return result;
    }
}
