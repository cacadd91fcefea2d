// Stand-in for UnityEngine.Screen and Resolution (Unity engine): the screen size the host sets; like the
// player, SetResolution takes effect at the end of the frame; leaving full screen returns to the host's size.
namespace UnityEngine
{
	public static class Screen
	{
		static int _width = 1024, _height = 576, windowWidth = 1024, windowHeight = 576;
		static bool _fullScreen;
		static Resolution? pending;
		static bool pendingFullScreen;
		/// <summary>The modes the display offers, smallest first (the host sets them).</summary>
		public static Resolution[] resolutions = { new Resolution { width = 1024, height = 576 }, new Resolution { width = 1920, height = 1080 } };

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static bool fullScreen { get { return _fullScreen; } set { if (value) SetResolution(_width, _height, true); else SetResolution(windowWidth, windowHeight, false); } }
		/// <summary>The desktop's mode in a window (the last of resolutions); the screen's own mode in full screen.</summary>
		public static Resolution currentResolution { get { return _fullScreen ? new Resolution { width = _width, height = _height } : resolutions[resolutions.Length - 1]; } }

		internal static void Reset()
		{
			_width = windowWidth = 1024; _height = windowHeight = 576; _fullScreen = false; pending = null;
			resolutions = new[] { new Resolution { width = 1024, height = 576 }, new Resolution { width = 1920, height = 1080 } };
		}
		/// <summary>The host sets the window size at once.</summary>
		public static void HostSetSize(int width, int height) { _width = windowWidth = width; _height = windowHeight = height; }
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			pending = new Resolution { width = width, height = height };
			pendingFullScreen = fullscreen;
		}
		internal static void EndFrame()
		{
			if (pending == null) return;
			_width = pending.Value.width; _height = pending.Value.height; _fullScreen = pendingFullScreen;
			pending = null;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}
}
