// Stand-in for UnityEngine.Time (Unity engine): simulated time. Each frame advances a fixed real step,
// scaled by timeScale; realtimeSinceStartup advances even while the game is paused.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get { return Engine.inFixedUpdate ? Engine.fixedTime : Engine.time; } }
		public static float deltaTime { get { return Engine.inFixedUpdate ? fixedDeltaTime : Engine.deltaTime; } }
		public static float realtimeSinceStartup { get { return Engine.realtime; } }
		public static int frameCount { get { return Engine.frameCount; } }
	}
}
