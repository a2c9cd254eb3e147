/*
 * Carries one asset download. The constructors set the name, type, callbacks and an optional
 * custom URL. Url, Status, ResultData, ErrorMessage, ResponseCode, ExecutionTime, DownloadedBytes,
 * AssetBundleVersion and Key are left at their defaults for other code to fill. WebServicesDemo
 * reads the result fields inside Callback after passing the request to WebRequest.Send.
 */
using System;
using UnityEngine.Networking;

namespace Quadanor.Core.WebServices
{
    public class AssetRequest
    {
        public string Name;
        public string Url;
        public AssetRequestType Type;
        public Action<AssetRequest> Callback;
        /// <summary>
        /// Called with the request name, a progress value and the bytes downloaded so far, in that
        /// order, as WebServicesDemo logs them.
        /// </summary>
        public Action<string, float, ulong> ProgressCallback;
        public string CustomUrl;

        public AssetRequestStatus Status;
        public DownloadHandler ResultData;
        public string ErrorMessage;
        public long ResponseCode;
        public float ExecutionTime;
        public ulong DownloadedBytes;
        public uint AssetBundleVersion;
        public string Key;

        public AssetRequest(string name, AssetRequestType type, Action<AssetRequest> callback)
        {
            Name = name;
            Type = type;
            Callback = callback;
        }

        public AssetRequest(string name, AssetRequestType type, Action<AssetRequest> callback, string customUrl)
        {
            Name = name;
            Type = type;
            Callback = callback;
            CustomUrl = customUrl;
        }

        public AssetRequest(string name, AssetRequestType type, Action<AssetRequest> callback, Action<string, float, ulong> progressCallback)
        {
            Name = name;
            Type = type;
            Callback = callback;
            ProgressCallback = progressCallback;
        }

        public AssetRequest(string name, AssetRequestType type, Action<AssetRequest> callback, Action<string, float, ulong> progressCallback, string customUrl)
        {
            Name = name;
            Type = type;
            Callback = callback;
            ProgressCallback = progressCallback;
            CustomUrl = customUrl;
        }

        public override string ToString()
        {
            // Prints one field per line; ResponseCode, AssetBundleVersion and Key are left out,
            // and null strings print as empty.
            return string.Format("Name: {0}\nUrl: {1}\nType: {2}\nCustomUrl: {3}\nStatus: {4}\nMessage: {5}\nTime: {6}\nBytes: {7}\n",
                Name,
                Url,
                Type,
                CustomUrl,
                Status.ToString(),
                ErrorMessage,
                ExecutionTime,
                DownloadedBytes.ToString()
                );
        }
    }
}
