/*
 * Manages a single UnityWebRequest. DownloadAsset or DownloadComponent creates the request and
 * disposes any earlier one. RunProcess sends it and keeps the AsyncOperation. Once the operation
 * completes, the getters read its content: a scene path or the first asset of an asset bundle, a
 * texture, or an audio clip. Progress and the getters need a request created and sent first. Audio
 * requests use the Ogg Vorbis type set in the constructor.
 */
using UnityEngine;
using UnityEngine.Networking;
using Quadanor.Core.WebServices;

namespace Quadanor.Core.Bridge
{
    public class ContentLoader
    {
        private UnityWebRequest webRequest;
        
        public AsyncOperation async;
        private MonoBehaviour owner;
        private UnityEngine.Object[] assets;

        private AudioType audioType;

        public ContentLoader()
        {
            audioType = AudioType.OGGVORBIS;
        }
        
        /// DownloadHandler for Texture
        public Texture2D GetTexture
        {
            get { return DownloadHandlerTexture.GetContent(webRequest); }
        }

        /// DownloadHandler for AudioClip
        public AudioClip GetAudioClip 
        {
            get { return DownloadHandlerAudioClip.GetContent(webRequest); }
        }
        
        /// Current progress of download
        public float Progress
        {
            get { return async.progress; }
        }

        public bool IsError
        {
            get { return webRequest.isNetworkError || webRequest.responseCode >= 400; }
        }

        public string Error
        {
            get { return webRequest.error; }
        }
        
        // Run the process
        public AsyncOperation RunProcess()
        {
            async = webRequest.Send();
            // The completion handler only logs network errors; HTTP error codes appear through
            // IsError instead.
            async.completed += operation =>
            {
                if (webRequest.isNetworkError)
                {
                    Debug.Log(webRequest.error);
                }
            };
            
            return async;
        }
        
        /// Downloads selected bundle and returns scene name
        public string GetAsset()
        {
            AssetBundle ab = DownloadHandlerAssetBundle.GetContent(webRequest);
            string[] scenes = ab.GetAllScenePaths();
            // Returns the first scene path; a bundle with no scenes makes this index throw.
            return scenes[0];
        }
        
        /// Getting requested asset
        public T GetAsset<T>() where T : Object
        {
            AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(webRequest);
            assets = bundle.LoadAllAssets();
            // The cast uses as, so the result is null when the first loaded asset is not a T.
            return assets[0] as T;
        }
        
        /// Get Asset through url
        public void DownloadAsset(string Url)
        {
            webRequest?.Dispose();
            webRequest = UnityWebRequest.GetAssetBundle(Url);
        }

        public bool DownloadComponent<T>(string Url)
        {
            bool loaded = false;
            // For types other than Texture2D or AudioClip this returns false and keeps the
            // previous request.
            if (typeof(T) == (typeof(Texture2D)))
            {
                webRequest?.Dispose();
                webRequest = UnityWebRequestTexture.GetTexture(Url);
                loaded = true;
            }

            if (typeof(T) == typeof(AudioClip))
            {
                webRequest?.Dispose();
                webRequest = UnityWebRequestMultimedia.GetAudioClip(Url, audioType);
                loaded = true;
            }
            return loaded;
        }
    }
}
