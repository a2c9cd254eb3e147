/*
 * Fades a full-screen overlay in or out through its CanvasGroup. It uses unscaled time, so the
 * fade still runs while Time.timeScale is 0. Awake puts the last awakened instance in a static
 * field for global access. Show and Hide both go through Fade, which stops any running fade before
 * starting a new one, so only one coroutine drives the alpha at a time.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quadanor.Riddlord.UI
{
    public class LoadingFX : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; it stays null until some LoadingFX has awoken.
        /// </summary>
        public static LoadingFX Instance;

        //FX
        public CanvasGroup FXCG;
        public GameObject FXGO;

        //Instances
        Coroutine m_fadeCoroutineInstance;

        public void Awake()
        {
            Instance = this;
        }

        public void Show(bool instant = false)
        {
            Fade(true, instant);
        }

        public void Hide(bool instant = false)
        {
            Fade(false, instant);
        }

        private void Fade(bool state, bool instant)
        {
            if (m_fadeCoroutineInstance != null)
                StopCoroutine(m_fadeCoroutineInstance);

            m_fadeCoroutineInstance = StartCoroutine(FadeCoroutine(state, instant));
        }

        private IEnumerator FadeCoroutine(bool state, bool instant)
        {
            if (state)
                FXGO.SetActive(true);

            // Starts from the current alpha, so an interrupted fade carries on from where it
            // stopped instead of jumping to 0 or 1.
            float alpha = Mathf.Clamp(FXCG.alpha, 0, 1);
            float target = state ? 1f : 0f;
            float sign = state ? 1f : -1f;

            if (instant)
                FXCG.alpha = target;
            else
            {
                while (alpha != target)
                {
                    // Alpha moves one unit per unscaled second, so a full fade from 0 to 1 takes
                    // about one second whatever the time scale is.
                    alpha += Time.unscaledDeltaTime * sign;
                    // Clamping puts alpha exactly on 0 or 1, which is what lets the exact float
                    // comparison in the loop condition end the loop.
                    alpha = Mathf.Clamp(alpha, 0, 1);
                    FXCG.alpha = alpha;
                    yield return null;
                }
            }

            // The GameObject is turned on before a show and off only after a hide completes, so
            // the overlay stays rendered for the whole fade.
            if (!state)
                FXGO.SetActive(false);

            m_fadeCoroutineInstance = null;
        }
    }
}
