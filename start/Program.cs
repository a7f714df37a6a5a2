// The start: what Unity would do with the missing scenes. Settings, the server stand-in, then scene "0_logo" and frames.
using System;
using System.IO;
using UnityEngine;

namespace GameStart
{
	/// <summary>
	/// Settings (environment): GAME_SERVER_URL (a server already running; else one is started here on
	/// GAME_SERVER_PORT, default 8787, or a free port when that one is taken), GAME_DATA_DIR (default: the
	/// nearest data/ folder at or above the working folder), GAME_PERSISTENT_DATA_PATH (read by EngineHost).
	/// Taps are typed lines "object Method [value]" (see EngineHost.Tap). Runs until Application.Quit or Ctrl+C.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			GameServer.Server server = null;
			if (string.IsNullOrEmpty(url))
			{
				string dataDir = GameServer.Program.FindDataDir();
				// The players' state on the server stand-in is kept beside the device's data, so a second run finds the account.
				string state = Path.Combine(EngineHost.PersistentDataPath, "server_world.json");
				try
				{
					server = GameServer.Server.Start(GameServer.Server.PortFromEnvironment(), dataDir, state);
				}
				catch (Exception e)
				{
					Console.WriteLine("Port " + GameServer.Server.PortFromEnvironment() + " not usable (" + e.Message + "): taking a free port.");
					server = GameServer.Server.Start(0, dataDir, state);
				}
				url = server.Url;
				Console.WriteLine("Server stand-in: " + url + " (data: " + Path.GetFullPath(dataDir) + ")");
			}
			Console.WriteLine("Persistent data: " + EngineHost.PersistentDataPath);

			Console.CancelKeyPress += delegate (object sender, ConsoleCancelEventArgs e)
			{
				e.Cancel = true;
				Application.Quit();
			};
			Scenes.Register(url.TrimEnd('/'));
			EngineHost.LoadScene("0_logo");
			EngineHost.Run();

			if (server != null) server.Stop();
			return 0;
		}
	}
}
