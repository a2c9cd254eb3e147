using System;
using Quadanor.Core.WebServices;
using UnityEngine;
using UnityEngine.Networking;

namespace Quadanor.Core.Bridge
{
    // Provides the endpoint for the asset bundle manager
    public static class AssetBundleHandler
    {
        /// <summary>
        /// Forwards to AssetBundleManager.GetAssetBundle with the same arguments.
        /// </summary>
        public static void Request(string name, int version, Action<string, AssetBundle> callback,
            Action<string, float, ulong> progressCallback)
        {
            AssetBundleManager.GetAssetBundle(name, version, callback, progressCallback);
        }
    }

    /// <summary>
    /// Provides a simple bridge to Unity Networking components
    /// This could be replaced to network components
    /// that uses asynchronous communication but does not
    /// provide Unity specific class helpers.
    /// </summary>
    public class Bridge
    {

        private AssetBundle bundle;
        private UnityWebRequest webRequest;
        private AsyncOperation async;
        private MonoBehaviour owner;
        private UnityEngine.Object[] assets;

        /// <summary>
        /// DownloadHandler for Texture
        /// </summary>
        private Texture2D GetTexture
        {
            get { return DownloadHandlerTexture.GetContent(webRequest); }
        }

        /// <summary>
        /// DownloadHandler for AudioClip
        /// </summary>
        private AudioClip GetAudioClip
        {
            get { return DownloadHandlerAudioClip.GetContent(webRequest); }
        }

        /// <summary>
        /// Current progress of download
        /// </summary>
        public float Progress
        {
            get
            {
                // Returns -1 when no operation is running. Once progress reaches 1 the operation
                // is dropped, so the next read returns -1 again.
                float prog = -1f;
                if (async != null)
                {
                    prog = async.progress;
                    if (prog >= 1f)
                        async = null;
                }
                return prog;
            }
        }

        public bool IsError
        {
            get { return webRequest.isNetworkError || webRequest.responseCode >= 400; }
        }

        public string Error
        {
            get { return webRequest.error; }
        }

        /// Solution for getting singleton bundle download manager
        public static BundleDownloadManager GetInstance()
        {
            // Reuses any BundleDownloadManager in the scene, else creates one on a new GameObject,
            // so callers always get an instance.
            BundleDownloadManager instance = UnityEngine.Object.FindObjectOfType<BundleDownloadManager>();
            if (!instance)
            {
                GameObject go = new GameObject("!BundleManager");
                go.AddComponent<BundleDownloadManager>();
                instance = go.GetComponent<BundleDownloadManager>();
            }
            return instance;
        }
        // Run the process
        public AsyncOperation RunProcess()
        {
            async = webRequest.Send();
            async.completed += operation =>
            {
                if (webRequest.isNetworkError)
                {
                    Debug.Log(webRequest.error);
                }
            };
            
            return async;
        }
        
        /// <summary>
        /// Getting requested asset
        /// </summary>
        public T GetAsset<T>(string Name) where T : UnityEngine.Object
        {
            T asset = null;
            // Returns null when no bundle has been loaded yet.
            if (bundle != null)
                asset = bundle.LoadAsset<T>(Name);

            return asset;
        }

        /// <summary>
        /// Downloads selected bundle
        /// </summary>
        public void DownloadAsset(string Url, uint Version = 6, uint CRC = 0)
        {
            // Unload(true) also destroys assets already taken from the previous bundle through
            // GetAsset.
            if (bundle != null)
            {
                bundle.Unload(true);
            } 

            // A cached copy with the same version is reused, and a CRC of 0 skips the checksum
            // check.
            webRequest?.Dispose();
            webRequest = UnityWebRequest.GetAssetBundle(Url, Version, CRC);
        }

        public void LoadBundle()
        {
            // Valid only once the request has finished, i.e. after the operation from RunProcess
            // completes.
            bundle = DownloadHandlerAssetBundle.GetContent(webRequest);
        }        
        
    }
}
