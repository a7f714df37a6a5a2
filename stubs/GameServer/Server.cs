// Plain stand-in for the game's server and its resource/file server: one HttpListener on 127.0.0.1; not the real servers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    /// <summary>
    /// Game pages: any path whose last segment is "ajax_*.aspx" (GET query and POST form both read).
    /// Files: GET &lt;path&gt; serves dataDir/www/&lt;path&gt;; failing that, when the last segment without its
    /// extension names a folder dataDir/bundles/&lt;name&gt;/, a ZIP of that folder.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public const int DefaultPort = 8787;

        private readonly HttpListener listener;
        private readonly Thread thread;
        private readonly string dataDir;
        private readonly string statePath;

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }
        public World World { get; private set; }

        /// <summary>
        /// Starts answering at http://127.0.0.1:port/. Port 0 picks a free port (read it back from Port).
        /// </summary>
        public static Server Start(int port, string dataDir)
        {
            return new Server(port, dataDir, null);
        }

        /// <summary>
        /// As Start(port, dataDir), keeping the players' state in statePath between runs: read at the start,
        /// written after every page.
        /// </summary>
        public static Server Start(int port, string dataDir, string statePath)
        {
            return new Server(port, dataDir, statePath);
        }

        /// <summary>What is kept between runs.</summary>
        private class State
        {
            public Dictionary<string, User> Users;
            public List<Help> Helps;
            public long NextPodKey;
            public List<GameEvent> Events;
        }

        private static readonly JsonSerializerOptions StateOptions = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Port from env GAME_SERVER_PORT, else 8787.
        /// </summary>
        public static int PortFromEnvironment()
        {
            string text = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port;
            return (!string.IsNullOrEmpty(text) && int.TryParse(text, out port)) ? port : DefaultPort;
        }

        private Server(int port, string dataDir, string statePath)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            this.dataDir = dataDir;
            this.statePath = statePath;
            World = new World();
            if (statePath != null && File.Exists(statePath))
            {
                State state = JsonSerializer.Deserialize<State>(File.ReadAllText(statePath), StateOptions);
                World.Users = state.Users;
                World.Helps = state.Helps;
                World.NextPodKey = state.NextPodKey;
                World.Events = state.Events ?? World.Events;
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Loop);
            thread.IsBackground = true;
            thread.Name = "GameServer";
            thread.Start();
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
                listener.Close();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                string last = path.Substring(path.LastIndexOf('/') + 1);
                if (last.StartsWith("ajax_", StringComparison.OrdinalIgnoreCase) && last.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase))
                {
                    AnswerPage(context, last.Substring(0, last.Length - ".aspx".Length));
                }
                else
                {
                    AnswerFile(context, path.TrimStart('/'));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e);
                try
                {
                    context.Response.StatusCode = 500;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                try
                {
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        private void AnswerPage(HttpListenerContext context, string page)
        {
            NameValueCollection form = new NameValueCollection();
            form.Add(context.Request.QueryString);
            if (context.Request.HasEntityBody)
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                form.Add(HttpUtility.ParseQueryString(body, Encoding.UTF8));
            }

            Pages.Reply reply = Pages.Answer(World, page, form);
            if (statePath != null)
            {
                lock (World)
                {
                    State state = new State { Users = World.Users, Helps = World.Helps, NextPodKey = World.NextPodKey, Events = World.Events };
                    File.WriteAllText(statePath, JsonSerializer.Serialize(state, StateOptions));
                }
            }
            if (reply == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            Write(context, reply.ContentType, Encoding.UTF8.GetBytes(reply.Body));
        }

        private void AnswerFile(HttpListenerContext context, string relative)
        {
            string file = Path.Combine(dataDir, "www", relative);
            if (relative.Length > 0 && File.Exists(file))
            {
                Write(context, ContentTypeOf(file), Read(file));
                return;
            }

            string last = relative.Substring(relative.LastIndexOf('/') + 1);
            string name = Path.GetFileNameWithoutExtension(last);
            string folder = Path.Combine(dataDir, "bundles", name);
            if (name.Length > 0 && Directory.Exists(folder))
            {
                Write(context, "application/octet-stream", ZipFolder(folder));
                return;
            }

            context.Response.StatusCode = 404;
        }

        /// <summary>
        /// A file's bytes. In a table or a config, an address of this server as data/ names it (http://127.0.0.1:8787)
        /// becomes the address this server answers on.
        /// </summary>
        private byte[] Read(string file)
        {
            if (!file.EndsWith(".tsv") && !file.EndsWith(".cfg")) return File.ReadAllBytes(file);
            return Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("http://127.0.0.1:" + DefaultPort, Url));
        }

        /// <summary>
        /// One entry per file under the folder, named by its path relative to the folder (its bytes as Read gives them).
        /// </summary>
        public byte[] ZipFolder(string folder)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    List<string> files = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
                    files.Sort(StringComparer.Ordinal);
                    foreach (string file in files)
                    {
                        string entryName = Path.GetRelativePath(folder, file).Replace('\\', '/');
                        ZipArchiveEntry entry = zip.CreateEntry(entryName);
                        using (Stream output = entry.Open())
                        {
                            byte[] bytes = Read(file);
                            output.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                return memory.ToArray();
            }
        }

        private static void Write(HttpListenerContext context, string contentType, byte[] bytes)
        {
            context.Response.StatusCode = 200;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static string ContentTypeOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".cfg":
                case ".xml": return "text/xml; charset=utf-8";
                case ".txt":
                case ".tsv": return "text/plain; charset=utf-8";
                case ".json": return "application/json; charset=utf-8";
                default: return "application/octet-stream";
            }
        }
    }
}
