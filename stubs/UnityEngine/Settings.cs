// Stand-in for UnityEngine.RenderSettings, FogMode, QualitySettings and QualityLevel (Unity engine): the
// scene's fog and ambient settings and the quality level, kept as plain state.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode;
		public static Color fogColor;
		public static float fogDensity;
		public static Color ambientLight;
		public static Material skybox;

		static RenderSettings() { Reset(); }
		internal static void Reset()
		{
			fog = false;
			fogMode = FogMode.ExponentialSquared;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f;
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			skybox = null;
		}
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
		internal static void Reset() { currentLevel = QualityLevel.Good; }
	}

	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }
}
