// Stand-in for UnityEngine.Light, LightShadows and LensFlare (Unity engine): components with the state the
// game sets; they light nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public LightShadows shadows = LightShadows.None;
	}

	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public class LensFlare : Behaviour { }
}
