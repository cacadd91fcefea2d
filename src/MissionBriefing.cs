/*
 * Shows PickupBase.mostRecentMission as the HUD text.
 */
using UnityEngine;

public class MissionBriefing : HUDDisplay {
    protected override string GetDisplayValue() {
        return PickupBase.mostRecentMission;
    }
}
