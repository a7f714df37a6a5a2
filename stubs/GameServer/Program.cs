// Plain stand-in for the game's server and its resource/file server: command-line start; not the real servers.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// dotnet run --project stubs/GameServer [-- port [dataDir]]
    /// Port: first argument, else env GAME_SERVER_PORT, else 8787. Data folder: second argument, else
    /// FindDataDir.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : Server.PortFromEnvironment();
            string dataDir = args.Length > 1 ? args[1] : FindDataDir();

            using (Server server = Server.Start(port, dataDir))
            {
                Console.WriteLine("GameServer: " + server.Url + "/ (data: " + Path.GetFullPath(dataDir) + ")");
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += delegate (object sender, ConsoleCancelEventArgs e)
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
            }
            return 0;
        }

        /// <summary>
        /// Env GAME_DATA_DIR, else the nearest "data" folder holding "www" at or above the working directory,
        /// then at or above the program's own folder.
        /// </summary>
        public static string FindDataDir()
        {
            string set = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (!string.IsNullOrEmpty(set)) return set;
            foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (Directory.Exists(Path.Combine(dir.FullName, "data", "www"))) return Path.Combine(dir.FullName, "data");
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "data");
        }
    }
}
