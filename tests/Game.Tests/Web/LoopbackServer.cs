using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Game.Tests.Web
{
    /// <summary>An HTTP server on this machine's loopback that serves the files a test adds and records the paths asked for.</summary>
    sealed class LoopbackServer : IDisposable
    {
        readonly HttpListener m_listener = new HttpListener();
        readonly ConcurrentDictionary<string, byte[]> m_files = new ConcurrentDictionary<string, byte[]>();
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        /// <summary>On a free port of 127.0.0.1, or on localhost at the port that the game's own address names.</summary>
        public LoopbackServer(int port = 0)
        {
            Url = port == 0 ? "http://127.0.0.1:" + FreePort() : "http://localhost:" + port;
            m_listener.Prefixes.Add(Url + "/");
            m_listener.Start();
            Task.Run(Serve);
        }

        public string Url { get; }

        public LoopbackServer Add(string path, byte[] data)
        {
            m_files["/" + path] = data;
            return this;
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await m_listener.GetContextAsync(); }
                catch (Exception) { return; }
                string path = context.Request.Url.LocalPath;
                Requests.Enqueue(path);
                if (m_files.TryGetValue(path, out byte[] body))
                {
                    context.Response.ContentLength64 = body.Length;
                    await context.Response.OutputStream.WriteAsync(body);
                }
                else context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }

        public void Dispose() { m_listener.Close(); }

        /// <summary>A port that nothing listens on.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>An asset bundle file as the stand-in reads it.</summary>
        public static byte[] Bundle(string name, string[] scenes, params (string type, string name, object json)[] assets)
        {
            var bundle = new { name, assets = assets.Select(a => new { a.type, a.name, a.json }), scenes };
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(bundle));
        }

        /// <summary>A file of Web/Data (image.png: 3 x 2 pixels; tone.ogg: Ogg Vorbis, 2 channels, 22050 Hz, 2205 samples).</summary>
        public static byte[] Data(string file, [CallerFilePath] string source = "")
        {
            return File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(source), "Data", file));
        }
    }
}
