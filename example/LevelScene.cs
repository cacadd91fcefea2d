// 05_Level_Uitwerking, the driving level: the ground, the player car, cameras, HUD, pause menu and
// effects (LevelScene.cs), the missions (LevelMissions.cs) and the road network with its traffic and
// the minimap (LevelTraffic.cs).
using UnityEngine;

public static partial class Scenes
{
	static void Level()
	{
		LevelMissions();
		LevelTraffic();
	}
}
