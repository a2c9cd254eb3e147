/*
 * On start, loads the bundle named BundleID from the StreamingAssets subfolder for the running
 * application version and opens the first scene it contains.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.IO;

namespace Quadanor.Core.BundleBuilder
{
    public class BuildMachineBundleVerification : MonoBehaviour
    {
        public string BundleID;

        void Start()
        {
            StartCoroutine(LoadAssetBundle());
        }
        IEnumerator LoadAssetBundle()
        {
            string url;
            url = string.Format("file://{0}/StreamingAssets/{1}/{2}", Application.dataPath, Application.version, BundleID);
            using (UnityWebRequest request = UnityWebRequest.GetAssetBundle(url))
            {
                var loadOperation = request.Send();

                // Polls once a frame and logs the progress until the request finishes.
                while (!loadOperation.isDone)
                {
                    Debug.Log(request.downloadProgress);
                    yield return null;
                }

                var handler = (DownloadHandlerAssetBundle)request.downloadHandler;
                var bundle = handler.assetBundle;
                // A failed load logs the request error and ends the coroutine before any scene
                // access.
                if (bundle == null)
                {
                    Debug.LogError(request.error);
                    yield break;
                }

                var scenes = bundle.GetAllScenePaths();

                // LoadScene receives the bare file name, so a path ending in Level.unity loads
                // Level.
                SceneManager.LoadScene(Path.GetFileNameWithoutExtension(scenes[0]));
            }
        }
    }
}
