// Stand-in for the game's web server: the console start of GameServer.
// Usage: dotnet run --project stubs/server -- [--port N] [--site DIR] [--scores FILE]
// The port comes from --port, else the environment variable GAME_SERVER_PORT, else 8080. The site folder
// comes from --site, else the first folder named "site" found from the current directory upwards.
using System;
using System.IO;
using System.Threading;

namespace Server
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			string site = null, scores = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = args[i + 1];
				else if (args[i] == "--site") site = args[i + 1];
				else if (args[i] == "--scores") scores = args[i + 1];
				else { Console.Error.WriteLine("unknown option " + args[i]); return 2; }
			}
			if (site == null)
			{
				for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null && site == null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "site"))) site = Path.Combine(d.FullName, "site");
				if (site == null) { Console.Error.WriteLine("no site folder found; give --site DIR"); return 2; }
			}
			GameServer server = new GameServer(int.Parse(port ?? "8080"), site, scores);
			server.Start();
			Console.WriteLine("Serving " + Path.GetFullPath(site) + " and com.php at " + server.Url);

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
