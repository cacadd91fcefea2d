/*
 * Shows the player's current speed on the HUD as a whole number.
 */
using UnityEngine;

public class KMPHDisplay : HUDDisplay {
    MotorEngineControl player;

    protected override void Init() {
        player = GameObject.FindWithTag("Player").GetComponent<MotorEngineControl>();
    }

    protected override string GetDisplayValue() {
        return player.currentSpeed.ToString("F0");
    }
}
