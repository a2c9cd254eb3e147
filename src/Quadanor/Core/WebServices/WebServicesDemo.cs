/*
 * Downloads an image from a fixed address through WebRequest.Send and logs its progress. On
 * completion it shows the image on the Plane renderer's material and logs the request's status,
 * timing, code and size.
 */
using UnityEngine;
using Quadanor.Core.WebServices;
using Quadanor.Core.Bridge;

namespace Quadanor.Core.WebServices
{
    public class WebServicesDemo : MonoBehaviour
    {
        public MeshRenderer Plane;

        // Use this for initialization
        void Start()
        {
            AssetRequest req = new AssetRequest("Pepe", AssetRequestType.None, Callback, ProgressCallback, "http://i1.kym-cdn.com/photos/images/facebook/000/862/065/0e9.jpg");
            WebRequest.Send(req);
        }

        private void Callback(AssetRequest request)
        {
            if(request.ResultData != null)
            {
                // The 2 by 2 size is only a starting point; LoadImage resizes the texture to the
                // decoded image.
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(request.ResultData.data);
                Plane.material.SetTexture("_MainTex", texture);
            }

            // Logged whether or not any data arrived.
            Debug.Log(request.ErrorMessage);
            Debug.Log(string.Format("Name: {0}. Statud: {1}. Execution time: {2}. Code: {3}. DownBytes: {4}",
            request.Name, request.Status.ToString(), request.ExecutionTime, request.ResponseCode, request.DownloadedBytes));
        }

        private void ProgressCallback(string name, float progress, ulong downloadedBytes)
        {
            Debug.Log(string.Format("Test Progress in {0}: {1}. Bytes: {2}", name, progress, downloadedBytes));
        }
    }
}
