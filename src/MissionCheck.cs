/*
 * In Awake, supplies the inspector's default mission description when no mission has been
 * selected.
 */
using UnityEngine;

public class MissionCheck : MonoBehaviour
{
	public MissionDescription defaultMissionDescription;
	
	void Awake()
	{
		if(MissionSelect.currentMissionDescription == null)
		{
			MissionSelect.currentMissionDescription = defaultMissionDescription;
		}
	}
}
