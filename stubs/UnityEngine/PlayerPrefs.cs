// Stand-in for UnityEngine.PlayerPrefs (Unity engine): saved values, kept in a file whose path the host
// sets (tests use a temporary file); without a path they live in memory only.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string _path;
		static Dictionary<string, string> values = new Dictionary<string, string>();

		/// <summary>The file the values are kept in; setting it loads what the file holds.</summary>
		public static string path
		{
			get { return _path; }
			set
			{
				_path = value;
				values = _path != null && File.Exists(_path)
					? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_path)) ?? new Dictionary<string, string>()
					: new Dictionary<string, string>();
			}
		}
		internal static void Reset() { _path = null; values = new Dictionary<string, string>(); }
		static void Save() { if (_path != null) File.WriteAllText(_path, JsonSerializer.Serialize(values)); }

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); Save(); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; Save(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v; int i; return values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v; float f;
			return values.TryGetValue(key, out v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}
		public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
	}
}
