using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Quadanor.Core.WebServices
{
    public static class AssetBundleManager
    {
        /// <summary>
        /// Downloads the named bundle at that version from the active CDN host (a cached copy of that
        /// version is used when there is one) and hands it to the callback, or null when it failed.
        /// </summary>
        public static void GetAssetBundle(string name, int version, Action<string, AssetBundle> callback,
            Action<string, float, ulong> progress = null)
        {
            var request = new AssetRequest(name, AssetRequestType.AssetBundle, r => OnRequestDone(r, callback), progress);
            request.AssetBundleVersion = (uint)version;
            WebRequest.Send(request);
        }

        static void OnRequestDone(AssetRequest request, Action<string, AssetBundle> callback)
        {
            AssetBundle bundle = null;
            if (request.Status == AssetRequestStatus.Success)
                bundle = ((DownloadHandlerAssetBundle)request.ResultData).assetBundle;
            else
                Debug.LogError(string.Format("AssetBundle {0} failed: {1}", request.Name, request.ErrorMessage));
            if (callback != null)
                callback(request.Name, bundle);
        }
    }
}
