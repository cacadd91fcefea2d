// 05_Level_Uitwerking: the missions' phases, marks and pickups.
using UnityEngine;

public static partial class Scenes
{
	static void LevelMissions()
	{
	}
}
