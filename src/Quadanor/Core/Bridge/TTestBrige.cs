/*
 * Wraps one UnityWebRequest at a time to fetch asset bundles, textures or audio clips. A caller
 * first builds the request with DownloadAsset or DownloadComponent, each of which disposes any
 * previous request. It then calls RunProcess and waits on the returned AsyncOperation, and only
 * then reads the result with the getter that matches the request kind. The request, the running
 * operation and the last loaded asset array are shared by every member, so one instance serves a
 * single download in flight.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Quadanor.Core.Bridge
{
    public class TTestBrige
    {
        UnityWebRequest webRequest;
        public AsyncOperation @async;
        MonoBehaviour owner;
        Object[] assets;

        AudioType audioType;

        public TTestBrige()
        {
            // The audio format is fixed here and used by every audio clip request; nothing else in
            // the class sets it.
            audioType = AudioType.OGGVORBIS;
        }
        #region Texture_Methods_GetItem
        public Texture2D GetTexture
        {
            get
            {
                return DownloadHandlerTexture.GetContent(webRequest);
            }
        }
        #endregion
        #region AudioClip_Methods_GetItem
        public AudioClip GetAudioClip
        {
            get
            {
                return DownloadHandlerAudioClip.GetContent(webRequest);
            }
        }
        #endregion
        #region Proparties
        public float Progress
        {
            get
            {
                // Throws a NullReferenceException until RunProcess has assigned @async.
                return @async.progress;
            }
        }

        /// <summary>
        /// Counts HTTP statuses of 400 and above as errors as well, while the handler in RunProcess
        /// logs only network errors.
        /// </summary>
        public bool IsError { get { return webRequest.isNetworkError || webRequest.responseCode >= 400; } }

        public string Error { get { return webRequest.error; } }
        #endregion
        #region Process_Methods
        #region RunProcess
        public AsyncOperation RunProcess()
        {
            @async = webRequest.Send();
            // Returns at once; the error is logged when the response arrives.
            @async.completed += operation =>
            {
                if (webRequest.isNetworkError)
                {
                    Debug.Log(webRequest.error);
                }
            };
            return @async;
        }
        #endregion
        #endregion
        #region Asset_Methods_GetItem
        #region Scene ---> GetScene
        public string GetAsset()
        {
            AssetBundle abundle = DownloadHandlerAssetBundle.GetContent(webRequest);
            string[] scenes = abundle.GetAllScenePaths();
            // Takes the first scene path; a bundle with no scenes makes this index throw.
            return scenes[0];
        }
        #endregion
        #region Otherwise ---> GetAsset
        public T GetAsset<T>(string Name) where T : Object
        {
            AssetBundle abundle = DownloadHandlerAssetBundle.GetContent(webRequest);
            return abundle.LoadAsset<T>(Name);
        }
        public T GetAsset<T>() where T : Object
        {
            AssetBundle abundle = DownloadHandlerAssetBundle.GetContent(webRequest);
            assets = abundle.LoadAllAssets();
            // Keeps only the first loaded asset and casts it with as, so a first asset of another
            // type yields null.
            return assets[0] as T;
        }
        #endregion
        #endregion
        #region Request_Methods_MakeRequest
        public void DownloadAsset(string Url, int Version)
        {
            webRequest?.Dispose();
            webRequest = UnityWebRequest.GetAssetBundle(Url, (uint)Version, 0u);
        }
        public bool DownloadComponent<T>(string Url)
        {
            bool loaded = false;
            // Any other type returns false and leaves the current request in place.
            if (typeof(T) == typeof(Texture2D))
            {
                webRequest?.Dispose();
                webRequest = UnityWebRequestTexture.GetTexture(Url);
                loaded = true;
            }
            else if (typeof(T) == typeof(AudioClip))
            {
                webRequest?.Dispose();
                webRequest = UnityWebRequestMultimedia.GetAudioClip(Url, audioType);
                loaded = true;
            }
            return loaded;
        }
        #endregion


    }
}
