/*
 * Boots the app. Awake caps the frame rate at 60, then Start runs a coroutine that loads the
 * "Plugins" scene additively and moves to the main menu only after that load has finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Quadanor.Core;
using UnityEngine.Events;
using Quadanor.Riddlord.Managers;

namespace Quadanor.Riddlord
{
    public class AppManager : MonoBehaviour
    {
        void Awake()
        {
            Application.targetFrameRate = 60;
        }

        void Start()
        {
            StartCoroutine(StartupCoroutine());
        }

        IEnumerator StartupCoroutine()
        {
            yield return StartCoroutine(InitializePlugins());

            Singleton<TransitionManager>.Instance.Transition(TransitionManager.Scenes.MainMenu);
        }

        IEnumerator InitializePlugins()
        {
            AsyncOperation async = SceneManager.LoadSceneAsync("Plugins", LoadSceneMode.Additive);
            // Polls isDone once per frame, so the main menu transition cannot start before the
            // plugins scene has loaded.
            while (!async.isDone)
            {
                yield return null;
            }
        }

    }
}
