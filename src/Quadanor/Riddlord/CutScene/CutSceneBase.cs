/*
 * Common behaviour for cut-scenes: Start picks the scene set to load afterwards from CutSceneType
 * and hides the skip button, and NextScene hands that set to TransitionManager. A tap shows the
 * skip button for SkipButtonMaxShowTime seconds, and Escape or the button's Skip leaves early. On
 * the first launch both the tap and the skip are ignored.
 */
using Quadanor.Core;
using Quadanor.Core.Settings;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.CutScene
{
    public class CutSceneBase : MonoBehaviour, IPointerDownHandler
    {
        public TransitionManager.Scenes CutSceneType;
        [HideInInspector]
        public TransitionManager.Scenes LoadOnComplete;
        /// <summary>
        /// Set by the first accepted Skip so repeated skips request only one transition.
        /// </summary>
        bool m_skipping = false;

        public CanvasGroup SkipButtonCG;
        public float SkipButtonShowTime;
        public float SkipButtonMaxShowTime = 3f;

        protected virtual void Start()
        {
            LoadOnComplete = NextPart(CutSceneType);
            SetSkipButtonState(false);
        }

        /// <summary>
        /// The part of the game that follows a cut-scene; locations come with UI so the inventory
        /// gets set up. Credits, and any other scene, lead back to the main menu.
        /// </summary>
        static TransitionManager.Scenes NextPart(TransitionManager.Scenes cutScene)
        {
            switch (cutScene)
            {
                case TransitionManager.Scenes.IntroScene:
                    return TransitionManager.Scenes.Location_01 | TransitionManager.Scenes.UI;
                case TransitionManager.Scenes.CutScene_1_2:
                    return TransitionManager.Scenes.Location_02 | TransitionManager.Scenes.UI;
                case TransitionManager.Scenes.CutScene_2_3:
                    return TransitionManager.Scenes.Location_03 | TransitionManager.Scenes.UI;
                case TransitionManager.Scenes.OutroScene:
                    return TransitionManager.Scenes.Credits;
                default:
                    return TransitionManager.Scenes.MainMenu;
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape does nothing while TransitionManager is mid-transition.
                if (!TransitionManager.Instance.IsInTransition)
                {
                    Skip();
                }
            }

            // The interactable flag doubles as the button's shown state; with the default of 3 the
            // button hides once 3 seconds of frames have passed since the last tap.
            if (SkipButtonCG.interactable)
            {
                SkipButtonShowTime += Time.deltaTime;

                if (SkipButtonShowTime >= SkipButtonMaxShowTime)
                {
                    SetSkipButtonState(false);
                }
            }
        }

        public void Skip()
        {
            if (m_skipping)
            {
                return;
            }

            if (ApplicationSettings.GetInstance().IsFirstLaunch)
            {
                return;
            }

            m_skipping = true;

            NextScene();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (ApplicationSettings.GetInstance().IsFirstLaunch)
            {
                return;
            }

            // Resetting the timer means each tap restarts the full show time.
            SkipButtonShowTime = 0;
            SetSkipButtonState(true);
        }

        public void NextScene()
        {
            // LoadOnComplete can hold several flags, such as Location_01 | UI, which are loaded
            // together; TransitionManager ignores the call while another transition is running, so
            // an end reached after a skip adds nothing.
            TransitionManager.Instance.Transition(LoadOnComplete);
        }

        void SetSkipButtonState(bool state)
        {
            SkipButtonCG.alpha = state ? 1 : 0;
            SkipButtonCG.interactable = state;
            SkipButtonCG.blocksRaycasts = state;
        }
    }
}
