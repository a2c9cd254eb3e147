/*
 * A test component that downloads a bundle through TTestBrige. Start runs only LoadingBundleAsset.
 * The other coroutines follow the same order: build the request, yield on RunProcess until the
 * download finishes, then read the content as named assets, a texture or a scene path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quadanor.Core.Bridge;

namespace Quadanor.Core.WebServices
{
    public class SLoadBundle : MonoBehaviour
    {
        private TTestBrige testBrige;
        // Use this for initialization
        void Start()
        {
            string path = Application.dataPath;
            string url = "http://localhost/OtherFiles/quadanor.riddlord.deck";
            int version = 0;
            // One bridge serves every coroutine, so two running at once would replace each other's
            // request.
            testBrige = new TTestBrige();

            StartCoroutine(LoadingBundleAsset(url, version));

        }

        // Update is called once per frame
        void Update()
        {

        }

        IEnumerator LoadingAsset(string url, int Ver)
        {
            testBrige.DownloadAsset(url, Ver);
            // Unity resumes the coroutine when the returned operation completes, so content is
            // read only after the download ends.
            yield return testBrige.RunProcess();

            Texture2D tex = testBrige.GetAsset<Texture2D>("A_Card");
            Material mat = testBrige.GetAsset<Material>("MaterialA");
            soDeck deck = testBrige.GetAsset<soDeck>("Deck");
            Debug.Log(tex.name);
            Debug.Log(mat.name);
            Debug.Log(deck.name);

        }

        IEnumerator LoadingBundleAsset(string url, int Ver)
        {
            testBrige.DownloadAsset(url, Ver);
            yield return testBrige.RunProcess();

            // Gets the first asset in the bundle as a GameObject, or null if that asset is of
            // another type.
            GameObject go = testBrige.GetAsset<GameObject>();
            Debug.Log(go);

        }

        IEnumerator LoadingComponent(string url, int Ver)
        {
            testBrige.DownloadComponent<Texture2D>(url);
            yield return testBrige.RunProcess();

            Texture2D texture = testBrige.GetTexture;
        }

        IEnumerator LoadingScene(string url, int Ver)
        {
            testBrige.DownloadAsset(url, Ver);
            yield return testBrige.RunProcess();

            string scenePath = testBrige.GetAsset();
            Debug.Log(scenePath);
        }
    }
}
