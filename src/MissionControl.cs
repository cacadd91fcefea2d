/*
 * Holds the static state of the current mission and starts it. Its Initialize resets the shared
 * flags and falls back to a default description when none was selected. It then sets running on
 * the StartMission whose name matches the mission ID, which hands control to the phase chain.
 * StartMission starts the static timer, EndMission or Victory stops it, and other scripts read the
 * flags statically.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MissionLinker
{
	public string missionID;
	public LevelPhase missionStart;
}

public class MissionControl : LevelPhase
{
	public static bool gameStarted				= false;
	public List<StartMission> missions;
	
	public static Mission currentMission		= null;
	
	private static float missionStartTime		= 0f;
	private static float missionEndTime			= 0f;
	private static float missionDuration		= 0f;
	
	public MissionDescription currentMissionDescription;
	public static bool currentMissionCompleted	= false;
	public static bool currentMissionSuccess	= false;
	public static bool inProgress				= true;
	public static string currentGoalDescription	= string.Empty;
	
	/// <summary>
	/// While the timer runs, reading this also overwrites the stored duration with the time elapsed
	/// so far; once stopped it keeps the duration StopMissionTimer stored.
	/// </summary>
	public static float missionTime
	{
		get
		{
			// StartMissionTimer resets the end time to 0, so it is below the start time exactly
			// while the timer runs; e.g. started at 10 s and read at 25 s, this gives 15.
			if(missionEndTime < missionStartTime)
				missionDuration = Time.time - missionStartTime;
			return missionDuration;
		}
	}
	
	public override void Initialize()
	{
		Application.ExternalCall("SetGameActive", "true");
		
		currentGoalDescription = string.Empty;
		PickupBase.mostRecentMission = null;
		gameStarted = false;
		
		//Set to default if we're skipping mission select screen.
		if(MissionSelect.currentMissionDescription == null)
		{
			MissionSelect.currentMissionDescription = new MissionDescription
			{
				buttonText 	= "Voetbalsupporter",
				description = "Breng de supporter naar het stadion.",
				missionID	= "Voetbal Supporter",
				storyID		= "supporter"
			};
		}
		
		//Obtain our mission clusterfuck.
		currentMissionDescription = MissionSelect.currentMissionDescription;
		
		// Only the first StartMission whose name matches is started, because the loop returns
		// right after it.
		string missionID = MissionSelect.currentMissionDescription.missionID != "none" ? MissionSelect.currentMissionDescription.missionID : "Voetbal Supporter";
		
		currentMissionCompleted = currentMissionSuccess = false;
		
		foreach (StartMission m in missions)
		{
			Debug.Log(m.missionName + ' ' + missionID);
			if(m.missionName == missionID)
			{
				//Built mission object.
				currentMission = new Mission();
				currentMission.missionName = m.missionName;
				
				Application.ExternalCall("pageTracker._trackEvent", "mission", "start", currentMission.missionName, 0);
				
				m.running = true;
				return;
			}
		}
	}
	
	public static void StartMissionTimer()
	{
		missionStartTime = Time.time;
		missionEndTime = 0f;
	}
	
	public static void StopMissionTimer()
	{
		missionEndTime = Time.time;
		missionDuration = missionEndTime - missionStartTime;
	}
}
