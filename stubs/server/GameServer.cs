// Stand-in for the game's web server: answers com.php (init, submitscore, gethighscorelist, submitevent)
// and serves the files of site/ at the root, on HttpListener bound to 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace Server
{
	public class ScoreEntry
	{
		public string Name { get; set; }
		public double Score { get; set; }
		public string Email { get; set; }
		public string Slagzin { get; set; }
		public string MissionId { get; set; }
	}

	public class GameServer
	{
		// The event signature key, as placed in GameEventSender.SubmitEvent.
		public const string EventHashKey = "YOUR_EVENT_HASH_KEY";
		const string Text = "text/plain; charset=utf-8";

		readonly int port;
		readonly string siteFolder;
		readonly string scoresFile;
		readonly object gate = new object();
		readonly Dictionary<string, string> sessionKeys = new Dictionary<string, string>();
		readonly List<ScoreEntry> scores = new List<ScoreEntry>();
		readonly List<string> events = new List<string>();
		HttpListener listener;
		Thread loop;

		/// <summary>
		/// scoresFile is optional: when given, scores are read from it at Start and written to it
		/// after each kept score; otherwise they live in memory only.
		/// </summary>
		public GameServer(int port, string siteFolder, string scoresFile = null)
		{
			this.port = port;
			this.siteFolder = Path.GetFullPath(siteFolder);
			this.scoresFile = scoresFile;
		}

		public string Url { get { return "http://127.0.0.1:" + port + "/"; } }

		/// <summary>The event strings recorded so far, oldest first.</summary>
		public List<string> Events { get { lock (gate) return new List<string>(events); } }

		public void Start()
		{
			if (scoresFile != null && File.Exists(scoresFile))
				scores.AddRange(JsonSerializer.Deserialize<List<ScoreEntry>>(File.ReadAllText(scoresFile)));
			listener = new HttpListener();
			listener.Prefixes.Add(Url);
			listener.Start();
			loop = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			loop.Start();
		}

		public void Stop()
		{
			listener.Close();
			loop.Join();
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; } // closed by Stop
				try { Handle(ctx); }
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.Message);
					try { Reply(ctx, 500, Text, "error"); } catch (Exception) { }
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
			Console.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery);
			if (path == "/com.php")
			{
				NameValueCollection fields = new NameValueCollection(req.QueryString);
				if (req.HasEntityBody)
				{
					string body;
					using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8))
						body = r.ReadToEnd();
					fields.Add(HttpUtility.ParseQueryString(body, Encoding.UTF8));
				}
				string answer = ComPhp(req.QueryString["action"], req.QueryString["PHPSESSID"] ?? string.Empty, fields);
				if (answer == null)
					Reply(ctx, 400, Text, "unknownaction");
				else
					Reply(ctx, 200, answer.StartsWith("{") ? "application/json; charset=utf-8" : Text, answer);
				return;
			}
			string file = Path.GetFullPath(Path.Combine(siteFolder, path.TrimStart('/')));
			if (!file.StartsWith(siteFolder + Path.DirectorySeparatorChar) || !File.Exists(file))
			{
				Reply(ctx, 404, Text, "not found");
				return;
			}
			string type = file.EndsWith(".txt") ? Text : file.EndsWith(".ogg") ? "application/ogg" : "application/octet-stream";
			Reply(ctx, 200, type, File.ReadAllBytes(file));
		}

		/// <summary>The reply text for an action, or null for an unknown action.</summary>
		string ComPhp(string action, string session, NameValueCollection f)
		{
			lock (gate)
			{
				switch (action)
				{
					case "init":
						string key = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
						sessionKeys[session] = key;
						return "ok=" + key;
					case "submitscore":
						string answer = SubmitScore(session, f);
						if (answer != "ok") Console.WriteLine("score refused: " + answer);
						return answer;
					case "gethighscorelist":
						int amount;
						if (!int.TryParse(f["amount"], out amount)) amount = 10;
						return HighscoreList(amount);
					case "submitevent":
						string evt = f["string"] ?? string.Empty;
						if (f["val"] != Sha256Hex(evt + EventHashKey))
						{
							Console.WriteLine("event refused (bad signature): " + evt);
							return "hashincorrect";
						}
						events.Add(evt);
						Console.WriteLine("event recorded: " + evt);
						return "ok";
				}
				return null;
			}
		}

		string SubmitScore(string session, NameValueCollection f)
		{
			string key;
			if (!sessionKeys.TryGetValue(session, out key))
				return "sessionincorrect";
			string name = f["username"] ?? string.Empty;
			string email = f["email"] ?? string.Empty;
			double score;
			if (!double.TryParse((f["score"] ?? string.Empty).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out score))
				return "scoreincorrect";
			if (!email.Contains('@'))
				return "emailincorrect";
			// As SubmitScore.MakeHash: key + whole seconds of the score + length of the name.
			if (f["val"] != Sha256Hex(key + ((int)Math.Floor(score)).ToString(CultureInfo.InvariantCulture) + name.Length))
				return "hashincorrect";
			sessionKeys.Remove(session);
			ScoreEntry entry = new ScoreEntry { Name = name, Score = score, Email = email, Slagzin = f["slagzin"] ?? string.Empty, MissionId = f["missionid"] ?? string.Empty };
			scores.Add(entry);
			Console.WriteLine("score kept: " + name + " " + score.ToString(CultureInfo.InvariantCulture) + " (mission " + entry.MissionId + ")");
			if (scoresFile != null)
				File.WriteAllText(scoresFile, JsonSerializer.Serialize(scores));
			return "ok";
		}

		/// <summary>
		/// {"scores":[{"rank":1,"name":"...","score":83.52},...]}: the best `amount` scores, lowest
		/// (fastest time plus penalties) first; equal scores keep their order of arrival.
		/// </summary>
		string HighscoreList(int amount)
		{
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				w.WriteStartObject();
				w.WriteStartArray("scores");
				int rank = 0;
				foreach (ScoreEntry s in scores.OrderBy(s => s.Score).Take(amount))
				{
					w.WriteStartObject();
					w.WriteNumber("rank", ++rank);
					w.WriteString("name", s.Name);
					w.WriteNumber("score", s.Score);
					w.WriteEndObject();
				}
				w.WriteEndArray();
				w.WriteEndObject();
			}
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		// Lowercase hex SHA-256 of the UTF-8 bytes, as SubmitScore.Crypt and Support.GetHash compute it.
		static string Sha256Hex(string data)
		{
			return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(data)));
		}

		static void Reply(HttpListenerContext ctx, int status, string type, string text)
		{
			Reply(ctx, status, type, Encoding.UTF8.GetBytes(text));
		}

		static void Reply(HttpListenerContext ctx, int status, string type, byte[] body)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}
}
