// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, MovieTexture, TextureWrapMode and TextureFormat
// (Unity engine): Texture2D keeps real pixels; render and movie textures are blank art with a size.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}

	/// <summary>Pixels row by row from the bottom left, stored at the precision of the format.</summary>
	public class Texture2D : Texture
	{
		readonly int w, h;
		readonly TextureFormat format;
		readonly Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width;
			h = height;
			this.format = format;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Store(Color.clear);
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		/// <summary>Coordinates outside the texture clamp or repeat as wrapMode says.</summary>
		public Color GetPixel(int x, int y)
		{
			if (pixels.Length == 0) return Color.clear;
			return pixels[Wrap(y, h) * w + Wrap(x, w)];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (pixels.Length == 0) return;
			pixels[Wrap(y, h) * w + Wrap(x, w)] = Store(color);
		}
		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Store(colors[i]);
		}
		/// <summary>Bilinear sample at normalized coordinates (0..1, from the bottom left), pixel centres at (i + 0.5) / size.</summary>
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * w - 0.5f, y = v * h - 0.5f;
			int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
			float fx = x - x0, fy = y - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(bottom, top, fy);
		}
		/// <summary>Uploads to the graphics card in the engine; the pixels here are already current.</summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		/// <summary>The engine compresses lossily for the graphics card; the stand-in keeps the pixels as they are.</summary>
		public void Compress(bool highQuality) { }

		int Wrap(int i, int size)
		{
			if (wrapMode == TextureWrapMode.Clamp) return i < 0 ? 0 : i >= size ? size - 1 : i;
			int r = i % size;
			return r < 0 ? r + size : r;
		}
		Color Store(Color c)
		{
			switch (format)
			{
				case TextureFormat.Alpha8: return new Color(1f, 1f, 1f, Byte(c.a));
				case TextureFormat.RGB24: return new Color(Byte(c.r), Byte(c.g), Byte(c.b), 1f);
				default: return new Color(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
			}
		}
		static float Byte(float v) { return Mathf.Round(Mathf.Clamp01(v) * 255f) / 255f; }
	}

	/// <summary>A texture cameras render into; blank here.</summary>
	public class RenderTexture : Texture
	{
		readonly int w, h;
		public int depth;
		public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
		public override int width { get { return w; } }
		public override int height { get { return h; } }
	}

	/// <summary>A downloaded video (blank art); its sound is a separate clip.</summary>
	public class MovieTexture : Texture
	{
		internal bool ready;
		internal AudioClip clip;
		bool playing;
		public bool loop;
		public bool isReadyToPlay { get { return ready; } }
		public bool isPlaying { get { return playing; } }
		public AudioClip audioClip { get { return clip; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
}
