/*
 * Shows the player's current brake distance on the HUD as a whole number.
 */
using UnityEngine;

public class BrakeDisplay : HUDDisplay {
    MotorEngineControl player;

    protected override void Init() {
        player = GameObject.FindWithTag("Player").GetComponent<MotorEngineControl>();
    }

    protected override string GetDisplayValue() {
        return player.currentBrakeDistance.ToString("F0");
    }
}
