// Stand-in for Unity's networking (UnityWebRequest, its download handlers and operation): real HTTP and file:// reads run in the background and are joined into the frame loop at the next frame's start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum AudioType { OGGVORBIS = 14 }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();
        static readonly List<UnityWebRequest> s_running = new List<UnityWebRequest>();

        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        Task<(long code, byte[] data, string error)> m_task;
        UnityWebRequestAsyncOperation m_operation;
        long m_responseCode = -1;
        bool m_done;

        static UnityWebRequest()
        {
            // Every running request is joined at the start of each frame, and the loop blocks
            // until its download ends; Unity never stalls a frame waiting for a request, so a slow
            // answer there finishes some frames later instead of always on the next frame.
            PlayerLoop.BeforeUpdate += JoinRunning;
            PlayerLoop.Resetting += () =>
            {
                foreach (UnityWebRequest r in s_running) r.m_cancel.Cancel();
                s_running.Clear();
            };
        }

        internal UnityWebRequest(string url, DownloadHandler handler)
        {
            this.url = url;
            downloadHandler = handler;
        }

        public string url { get; }
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>-1 until the answer has come; 0 when no answer came (a network error).</summary>
        public long responseCode { get { Poll(); return m_responseCode; } }
        public string error { get; internal set; }
        public bool isNetworkError { get; private set; }
        /// <summary>
        /// This stays 0 until the answer is joined and then jumps to 1, while Unity reports values
        /// in between as the body arrives.
        /// </summary>
        public float downloadProgress { get; private set; }
        public ulong downloadedBytes { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, new DownloadHandler()); }
        public static UnityWebRequest GetAssetBundle(string uri) { return new UnityWebRequest(uri, new DownloadHandlerAssetBundle(null)); }

        /// <summary>A cached copy of the same url and version is used in place of a download; the crc is not checked.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return new UnityWebRequest(uri, new DownloadHandlerAssetBundle(version));
        }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again.");
            m_operation = new UnityWebRequestAsyncOperation();
            byte[] cached = (downloadHandler as DownloadHandlerAssetBundle)?.FromCache(url);
            m_task = cached != null ? Task.FromResult((200L, cached, (string)null)) : Task.Run(() => Fetch(url, m_cancel.Token));
            s_running.Add(this);
            return m_operation;
        }

        /// <summary>Aborts the request if it is still running.</summary>
        public void Dispose() { m_cancel.Cancel(); }

        static async Task<(long, byte[], string)> Fetch(string url, CancellationToken cancel)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) return (200, await File.ReadAllBytesAsync(uri.LocalPath, cancel), null);
                using (HttpResponseMessage response = await s_client.GetAsync(uri, cancel))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel);
                    int code = (int)response.StatusCode;
                    return (code, body, code >= 400 ? "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase : null);
                }
            }
            catch (Exception e)
            {
                return (0, null, cancel.IsCancellationRequested ? "Request aborted" : e.Message);
            }
        }

        /// <summary>The frame start waits for the requests still running: a request finishes on the frame after it was sent.</summary>
        static void JoinRunning()
        {
            foreach (UnityWebRequest r in s_running.ToList())
            {
                r.m_task.Wait();
                r.Poll();
            }
        }

        void Poll()
        {
            if (m_done || m_task == null || !m_task.IsCompleted) return;
            (long code, byte[] data, string failure) = m_task.Result;
            m_done = true;
            s_running.Remove(this);
            m_responseCode = code;
            error = failure;
            isNetworkError = code == 0;
            if (data != null)
            {
                downloadedBytes = (ulong)data.Length;
                downloadHandler?.Receive(this, data);
            }
            downloadProgress = 1f;
            m_operation.isDone = true;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, new DownloadHandlerTexture()); }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) { return new UnityWebRequest(uri, new DownloadHandlerAudioClip()); }
    }

    public class DownloadHandler
    {
        internal DownloadHandler() { }

        public byte[] data { get; private set; }

        internal virtual void Receive(UnityWebRequest request, byte[] bytes) { data = bytes; }
    }

    /// <summary>Reads the size of a PNG or JPEG answer into a Texture2D.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_texture;

        internal override void Receive(UnityWebRequest request, byte[] bytes)
        {
            base.Receive(request, bytes);
            if (request.error != null) return;
            var texture = new Texture2D(2, 2);
            if (texture.LoadImage(bytes)) m_texture = texture;
            else request.error = "Failed to decode the image";
        }

        public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).m_texture; }
    }

    /// <summary>Makes an AudioClip of an Ogg Vorbis answer: channels and rate from its identification header, length from its last page.</summary>
    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        AudioClip m_clip;

        internal override void Receive(UnityWebRequest request, byte[] b)
        {
            base.Receive(request, b);
            if (request.error != null) return;
            int packet = b.Length > 27 ? 27 + b[26] : 0;
            if (b.Length < packet + 16 || Encoding.ASCII.GetString(b, 0, 4) != "OggS" || Encoding.ASCII.GetString(b, packet, 7) != "\u0001vorbis")
            {
                request.error = "Failed to decode the audio clip";
                return;
            }
            int last = b.Length - 27;
            while (Encoding.ASCII.GetString(b, last, 4) != "OggS") last--;
            m_clip = AudioClip.Create(string.Empty, (int)BitConverter.ToInt64(b, last + 6), b[packet + 11], BitConverter.ToInt32(b, packet + 12), false);
        }

        public static AudioClip GetContent(UnityWebRequest www) { return ((DownloadHandlerAudioClip)www.downloadHandler).m_clip; }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly uint? m_version;

        internal DownloadHandlerAssetBundle(uint? version) { m_version = version; }

        public AssetBundle assetBundle { get; private set; }

        internal byte[] FromCache(string url) { return m_version.HasValue ? Caching.Read(url, m_version.Value) : null; }

        internal override void Receive(UnityWebRequest request, byte[] bytes)
        {
            base.Receive(request, bytes);
            if (request.error != null) return;
            assetBundle = AssetBundle.Load(bytes);
            if (assetBundle == null) request.error = "Failed to read the AssetBundle data of " + request.url;
            else if (m_version.HasValue) Caching.Store(request.url, m_version.Value, bytes);
        }

        public static AssetBundle GetContent(UnityWebRequest www) { return ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle; }
    }
}
