/*
 * A pickup that acts when its mark activates, not when it is reached. It marks the current mission
 * completed and successful, stops the timer, reports the mission end to the page and loads the
 * game-over scene.
 */
using UnityEngine;

public class Victory : PickupBase
{
	public override void OnActivate()
	{
		MissionControl.currentMission.completed = true;
		MissionControl.currentMission.success = true;
		MissionControl.StopMissionTimer();
		MissionControl.currentMissionCompleted = MissionControl.currentMissionSuccess = true;
		
		Application.ExternalCall("pageTracker._trackEvent", "mission", "end", MissionControl.currentMission.missionName, 0);
		
		Utils.LoadScene("06_GameOver");
	}
}
