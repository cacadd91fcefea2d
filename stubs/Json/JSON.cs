// Stand-in for the third-party JSON decoder (namespace SimpleJSON, class JSON) that the game's Translator calls.
// Decodes with System.Text.Json and converts: object -> Hashtable, array -> ArrayList, string -> string,
// number -> double, true/false -> bool, null -> null.
using System;
using System.Collections;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSON
	{
		static bool lastDecodeSuccessful = true;
		static int lastErrorIndex = -1;
		static string lastErrorSnippet = string.Empty;

		/// <summary>
		/// Decodes the text; gives null on failure, with the error kept for GetLastErrorIndex and
		/// GetLastErrorSnippet.
		/// </summary>
		public static object JsonDecode(string json)
		{
			if (json == null) json = string.Empty;
			lastDecodeSuccessful = true;
			lastErrorIndex = -1;
			lastErrorSnippet = string.Empty;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return Convert(doc.RootElement);
				}
			}
			catch (JsonException e)
			{
				lastDecodeSuccessful = false;
				lastErrorIndex = IndexOf(json, e.LineNumber ?? 0, e.BytePositionInLine ?? 0);
				int start = Math.Max(0, lastErrorIndex - 10);
				int end = Math.Min(json.Length, lastErrorIndex + 10);
				lastErrorSnippet = json.Substring(start, Math.Max(0, end - start));
				return null;
			}
		}

		public static bool LastDecodeSuccessful()
		{
			return lastDecodeSuccessful;
		}

		/// <summary>
		/// Character index of the last error in the text (-1 when the last decode succeeded).
		/// </summary>
		public static int GetLastErrorIndex()
		{
			return lastErrorIndex;
		}

		/// <summary>
		/// Up to ten characters either side of the last error.
		/// </summary>
		public static string GetLastErrorSnippet()
		{
			return lastErrorSnippet;
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable ht = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject())
						ht[p.Name] = Convert(p.Value);
					return ht;
				case JsonValueKind.Array:
					ArrayList al = new ArrayList();
					foreach (JsonElement item in e.EnumerateArray())
						al.Add(Convert(item));
					return al;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		// JsonException counts lines from 0 and bytes within the line; the byte count equals the
		// character count for ASCII text.
		static int IndexOf(string json, long line, long bytePositionInLine)
		{
			int index = 0;
			for (long l = 0; l < line && index < json.Length; l++)
			{
				int nl = json.IndexOf('\n', index);
				if (nl < 0) { index = json.Length; break; }
				index = nl + 1;
			}
			return (int)Math.Min(json.Length, index + bytePositionInLine);
		}
	}
}
