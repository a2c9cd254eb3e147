/*
 * Loads the "Pause" scene additively when needed, shows its PausePanel, and unloads it again.
 * IsLoading blocks starting a load or unload while one is running. IsLoaded lets later Load calls
 * skip loading and just show the panel again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Quadanor.Riddlord.UI.Panels;
using Quadanor.Riddlord.Managers;

namespace Quadanor.Riddlord.UI
{
    public class PausePanelLoader : MonoBehaviour
    {
        public bool IsLoaded = false;
        public bool IsLoading = false;
        
        public void Show()
        {
        }

        public void Load()
        {
            if (IsLoading)
                return;

            StartCoroutine(LoadCoroutine());
        }

        private IEnumerator LoadCoroutine()
        {
            // When the scene is already loaded, only the Show at the end runs.
            if (!IsLoaded)
            {
                IsLoading = true;
                AsyncOperation async = SceneManager.LoadSceneAsync("Pause", LoadSceneMode.Additive);

                // Waits one frame at a time, and the flags change only after loading has finished.
                while (!async.isDone)
                    yield return null;

                IsLoading = false;
                IsLoaded = true;
            }
            // The loaded scenes must contain an active PausePanel for this lookup to succeed.
            FindObjectOfType<PausePanel>().Show();
        }

        public void Unload()
        {
            if (IsLoading)
                return;

            StartCoroutine(UnloadCoroutine());
        }

        private IEnumerator UnloadCoroutine()
        {
            // Unloading a scene that is not loaded does nothing.
            if (IsLoaded)
            {
                IsLoading = true;
                AsyncOperation async = SceneManager.UnloadSceneAsync("Pause");

                while (!async.isDone)
                    yield return null;

                IsLoading = false;
                IsLoaded = false;
            }
        }
    }
}
