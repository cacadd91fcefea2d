// Stand-in for UnityEngine.Debug (Unity engine): log lines go to the console; errors are also kept for tests.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Engine.output("[Log] " + message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.output("[Warning] " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message)
		{
			Engine.errors.Add(System.Convert.ToString(message));
			Engine.output("[Error] " + message);
		}
		public static void LogError(object message, Object context) { LogError(message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
