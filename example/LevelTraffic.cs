// 05_Level_Uitwerking: the road network, intersections, traffic and the minimap.
using UnityEngine;

public static partial class Scenes
{
	static void LevelTraffic()
	{
	}
}
