// 05_Level_Uitwerking, the driving level.
using UnityEngine;

public static partial class Scenes
{
	static void Level()
	{
	}
}
