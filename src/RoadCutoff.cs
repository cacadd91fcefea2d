/*
 * A roadblock that exists only in the listed missions. In those missions it disables the given
 * objects, marks its navigation points as blocked and stays active; in any other mission it
 * deactivates itself. An exception during that setup logs an error and deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadCutoff : MonoBehaviour
{
	public List<string> enableInMissions;
	public NavigationPoint[] points;
	public List<GameObject> disableObjects;
	
	void Awake()
	{
		if(enableInMissions.Contains(MissionSelect.currentMissionDescription.missionID))
		{
			try {
				foreach(GameObject go in disableObjects)
				{
					go.SetActiveRecursively(false);
				}
				
				foreach(NavigationPoint nav in points)
				{
					nav.blocked = true;
				}
				gameObject.SetActiveRecursively(true);
			}
			catch
			{
				Debug.LogError("Roadblock's affected navigation points not set!");
				gameObject.SetActiveRecursively(false);
			}
			
		}
		else
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
