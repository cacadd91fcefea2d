/*
 * Starts Server.GameServer on a loopback port the OS reports free, optionally with a temporary
 * JSON file of scores, and Dispose stops it and deletes that file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

/// <summary>The server stand-in, in-process on a free loopback port, serving site/ (or another folder)
/// with the given scores already kept.</summary>
public sealed class SiteServer : IDisposable
{
	public readonly Server.GameServer server;
	readonly string scoresFile;

	public SiteServer(string folder = null, params (string name, double score)[] scores)
	{
		// Port 0 makes the OS choose a free port; the listener is stopped again so the server can
		// bind it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// With no scores, scoresFile stays null and nothing is written.
		if (scores.Length > 0)
		{
			scoresFile = Path.GetTempFileName();
			File.WriteAllText(scoresFile, JsonSerializer.Serialize(scores.Select(s => new Server.ScoreEntry { Name = s.name, Score = s.score, Email = "x@y" }).ToList()));
		}
		server = new Server.GameServer(port, folder ?? Site, scoresFile);
		server.Start();
	}

	public string Url { get { return server.Url; } }

	/// <summary>The repository's site/ folder.</summary>
	public static string Site
	{
		get
		{
			// Walks up from the test binaries' folder, so the first ancestor holding site/ wins.
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "site"))) return Path.Combine(d.FullName, "site");
			throw new DirectoryNotFoundException("site");
		}
	}

	public void Dispose()
	{
		server.Stop();
		if (scoresFile != null) File.Delete(scoresFile);
	}
}
