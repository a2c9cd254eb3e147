/*
 * Sends AssetRequests and runs each one as a coroutine on a single hidden runner object. Send
 * fills in the URL and sets the status. Execute then builds the UnityWebRequest for the request
 * type and reports progress every frame until it is done, and once more after. It records the
 * response code, the bytes and the real time taken, sets Success or Error, and calls the request's
 * callback. The runner is created on first use and kept across scene loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// Sends AssetRequests: to the request's CustomUrl, else to its Name on the active CDN host.
    /// </summary>
    public static class WebRequest
    {
        public static void Send(AssetRequest request)
        {
            // For example, a CDN base of "base/" is trimmed to "base", and with Name "menu" the
            // URL becomes "base/menu"; a CustomUrl is used as it stands.
            request.Url = string.IsNullOrEmpty(request.CustomUrl)
                ? WebEnvironment.Active.GetActiveHostUrl(WebEnvironment.Host.CDN) + "/" + request.Name
                : request.CustomUrl;
            request.Status = AssetRequestStatus.InProgress;
            WebRequestRunner.Run(Execute(request));
        }

        static UnityWebRequest Create(AssetRequest request)
        {
            switch (request.Type)
            {
                case AssetRequestType.AssetBundle:
                    // The asset bundle request passes the version for caching and a CRC of 0,
                    // which skips the CRC check.
                    return UnityWebRequest.GetAssetBundle(request.Url, request.AssetBundleVersion, 0);
                default:
                    return UnityWebRequest.Get(request.Url);
            }
        }

        static IEnumerator Execute(AssetRequest request)
        {
            // realtimeSinceStartup keeps ExecutionTime free of the game's time scale.
            float start = Time.realtimeSinceStartup;
            UnityWebRequest www = Create(request);
            AsyncOperation operation = www.SendWebRequest();
            while (!operation.isDone)
            {
                Report(request, www);
                yield return null;
            }
            Report(request, www);

            request.ResponseCode = www.responseCode;
            request.DownloadedBytes = www.downloadedBytes;
            request.ExecutionTime = Time.realtimeSinceStartup - start;
            // Only an empty error string counts as success, and only then is the download handler
            // kept as ResultData.
            if (string.IsNullOrEmpty(www.error))
            {
                request.Status = AssetRequestStatus.Success;
                request.ResultData = www.downloadHandler;
            }
            else
            {
                request.Status = AssetRequestStatus.Error;
                request.ErrorMessage = www.error;
            }
            if (request.Callback != null)
                request.Callback(request);
        }

        static void Report(AssetRequest request, UnityWebRequest www)
        {
            if (request.ProgressCallback != null)
                request.ProgressCallback(request.Name, www.downloadProgress, www.downloadedBytes);
        }
    }

    /// <summary>
    /// Hidden host of the web coroutines, kept across scene loads.
    /// </summary>
    internal class WebRequestRunner : MonoBehaviour
    {
        static WebRequestRunner m_instance;

        internal static void Run(IEnumerator routine)
        {
            // The check is also true once the runner object has been destroyed, so a new runner is
            // made in that case.
            if (!m_instance)
            {
                var go = new GameObject("!WebRequests");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<WebRequestRunner>();
            }
            m_instance.StartCoroutine(routine);
        }
    }
}
