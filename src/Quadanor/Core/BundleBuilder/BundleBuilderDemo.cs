/*
 * Keyboard harness for AssetBundleManager. Space requests two fixed bundles at version 1, and C
 * clears Unity's download cache. Each completion callback logs the bundle's asset names and then
 * acts on the bundle's name. The scene bundle loads its scenes. The test bundle logs a CDN host
 * URL from each WebEnvironment scriptable and the text of each TextAsset.
 */
using Quadanor.Core.WebServices;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Quadanor.Core.BundleBuilder
{
    public class BundleBuilderDemo : MonoBehaviour
    {
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                var bundles = new string[]
                {"quadanor.riddlord.demo.scene", "quadanor.riddlord.demo.test"};
                for (int i = 0; i < bundles.Length; i++)
                    AssetBundleManager.GetAssetBundle(bundles[i], 1, OnAssetBundleLoadingComplete);
            }
            if (Input.GetKeyDown(KeyCode.C))
                Caching.ClearCache();
        }

        void OnAssetBundleLoadingComplete(string name, AssetBundle assetBundle)
        {
            Debug.Log("AssetBundle loading complete: " + assetBundle.name);

            var allAssetNames = assetBundle.GetAllAssetNames();
            for (int j = 0; j < allAssetNames.Length; j++)
                Debug.Log("Asset " + (j + 1) + ": " + allAssetNames[j]);

            // Matches on the loaded bundle's own name rather than the requested name argument; any
            // other name only gets the asset list logged.
            switch (assetBundle.name)
            {
                case "quadanor.riddlord.demo.scene":
                    var scenes = assetBundle.GetAllScenePaths();
                    for (int i = 0; i < scenes.Length; i++)
                        SceneManager.LoadScene(Path.GetFileNameWithoutExtension(scenes[i]));
                    break;
                case "quadanor.riddlord.demo.test":
                    var scriptables = assetBundle.LoadAllAssets(typeof(ScriptableObject));
                    for (int i = 0; i < scriptables.Length; i++)
                    {
                        // The cast assumes every ScriptableObject in the test bundle is a
                        // WebEnvironment; any other type throws InvalidCastException.
                        var scriptable = (WebEnvironment) scriptables[i];
                        Debug.Log("Test scriptable: " +
                                  scriptable.GetActiveHostUrl(WebEnvironment.Host.CDN));
                    }

                    var json = assetBundle.LoadAllAssets(typeof(TextAsset));
                    for (int i = 0; i < json.Length; i++)
                        Debug.Log("Test Json: " + ((TextAsset) json[i]).text);
                    break;
            }
        }
    }
}
