/*
 * First phase of a mission. Activating it moves the player to this object's position and rotation;
 * on an Update while MissionControl.inProgress is set, it starts the mission timer and completes.
 */
using UnityEngine;

public class StartMission : LevelPhase
{
	public string missionName;
	
	public override void OnActivate()
	{
		PositionPlayer();
	}
	
	void PositionPlayer()
	{
		Transform player = GameObject.FindWithTag("Player").transform.root;
		player.position	= transform.position;
		player.rotation = transform.rotation;
	}
	
	void Update()
	{
		if(!running) return;
		if(!MissionControl.inProgress) return;
		
		MissionControl.StartMissionTimer();
		completed = true;
	}
	
}
