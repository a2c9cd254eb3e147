/*
 * Registers scene builders under five names, and each builder makes its scene's objects when that
 * scene loads. Persistent makes the managers and a loading overlay, which TransitionManager's
 * enable and disable events show and hide. Transition makes a tagged panel with one child per
 * background name, Plugins makes nothing, and MainMenu and Pause come from MenuScenes. Register
 * has to run before any of these scenes loads, as Program does before it loads Persistent.
 */
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord;
using Quadanor.Riddlord.Managers;
using Quadanor.Riddlord.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// The scenes the start loads (and the pause menu), as the player's scene files would hold them.
    /// </summary>
    public static class StartScenes
    {
        /// <summary>
        /// These are the child names made under the transition panel, one empty object each, in
        /// this order.
        /// </summary>
        public static readonly string[] TransitionBackgrounds = { "BackgroundPreL01", "BackgroundPreL02", "BackgroundPreL03", "BackgroundDefault", "BackgroundBlack" };

        public static void Register()
        {
            SceneManager.RegisterSceneBuilder("Persistent", () =>
            {
                var manager = new GameObject("Persistent", typeof(AppManager), typeof(TransitionManager), typeof(CoroutineHandler)).GetComponent<TransitionManager>();
                var loading = new GameObject("LoadingFX", typeof(LoadingFX)).GetComponent<LoadingFX>();
                // The FX child starts inactive and at alpha 0, so the overlay stays hidden until
                // Show is called.
                loading.FXGO = new GameObject("FX", typeof(CanvasGroup));
                loading.FXGO.transform.SetParent(loading.transform, false);
                loading.FXGO.SetActive(false);
                loading.FXCG = loading.FXGO.GetComponent<CanvasGroup>();
                loading.FXCG.alpha = 0f;
                // New events are made for both, so these two lambdas are their only listeners.
                manager.OnTransitionPanelEnabled = new UnityEvent();
                manager.OnTransitionPanelEnabled.AddListener(() => loading.Show());
                manager.OnTransitionPanelDisabled = new UnityEvent();
                manager.OnTransitionPanelDisabled.AddListener(() => loading.Hide());
            });
            SceneManager.RegisterSceneBuilder("Transition", () =>
            {
                // The panel is tagged TransitionPanel at creation, and its background children
                // carry no components.
                var panel = new GameObject("TransitionPanel", typeof(CanvasGroup)) { tag = "TransitionPanel" };
                foreach (string background in TransitionBackgrounds)
                    new GameObject(background).transform.SetParent(panel.transform, false);
            });
            SceneManager.RegisterSceneBuilder("Plugins", () => { });
            SceneManager.RegisterSceneBuilder("MainMenu", MenuScenes.BuildMainMenu);
            SceneManager.RegisterSceneBuilder("Pause", MenuScenes.BuildPause);
        }
    }
}
