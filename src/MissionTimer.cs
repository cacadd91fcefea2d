/*
 * Shows the mission time plus the sum of current violation penalties. Whenever that sum changes,
 * the value blinks every 0.1 s for 3 s. prev starts at 0, so the first nonzero sum blinks.
 */
using UnityEngine;

public class MissionTimer : HUDDisplay {
    TrafficViolations viols;
    float prev;

    protected override void Init() {
        viols = (TrafficViolations)FindObjectOfType(typeof(TrafficViolations));
    }

    protected override string GetDisplayValue() {
        float p = viols.SumCurrent();
        if (p != prev) {
            BlinkContent(0.1f, 3f);
        }
        prev = p;
        return (MissionControl.missionTime + p).ToString("F0");
    }
}
