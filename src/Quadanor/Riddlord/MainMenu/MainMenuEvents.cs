/*
 * Handles the main menu buttons and decides whether Continue is offered. HandleContinue, run at
 * Start and whenever the current profile changes, looks for location saves and stores the scene
 * set Continue will load. New Game asks for confirmation only when a save exists, then deletes the
 * three location saves and all idols before starting the intro cut-scene.
 */
using System.Collections.Generic;
using Quadanor.Core;
using Quadanor.Core.Localization;
using Quadanor.Core.Saver;
using Quadanor.Core.Settings;
using Quadanor.Core.User;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Managers;
using Quadanor.Riddlord.UI.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Riddlord.MainMenu
{
    public class MainMenuEvents : MonoBehaviour
    {
        public ScriptableLocalization LocalizationUI;
        public OptionsPanel PanelOptions;
        public HelpPanel PanelHelp;
        public DialoguePanel PanelDialogue;

        public bool ContinueButtonState;
        public List<GameObject> ContinueButtonContent;

        /// <summary>
        /// Combined flags for the furthest saved location plus UI, or MainMenu when nothing is
        /// saved.
        /// </summary>
        TransitionManager.Scenes ContinueScene;

        private void Start()
        {
            HandleContinue();
        }

        private void OnEnable()
        {
            ProfilesManager.OnCurrentProfileChanged.AddListener(OnCurrentProfileChanged);
        }

        private void OnDisable()
        {
            ProfilesManager.OnCurrentProfileChanged.RemoveListener(OnCurrentProfileChanged);
        }

        /// <summary>
        /// ContinueButtonState is what New Game later reads to decide whether losing progress needs
        /// confirming.
        /// </summary>
        void SetContinueButtonState(bool state)
        {
            ContinueButtonState = state;
            foreach (GameObject content in ContinueButtonContent)
            {
                content.SetActive(state);
            }
        }

        public void OnContinueButtonClick()
        {
            // Transition ignores this click while another transition is running.
            TransitionManager.Instance.Transition(ContinueScene);
        }

        public void OnNewGameButtonClick()
        {
            if (ContinueButtonState)
            {
                // Confirming runs OnNewGameConfirmed; cancelling runs an empty handler, leaving
                // everything as it was.
                PanelDialogue.Show(LocalizationUI.GetText(51), OnNewGameConfirmed, OnNewGameCanceled);
            }
            else
            {
                OnNewGameConfirmed();
            }                    
        }

        void OnNewGameConfirmed()
        {
            // Every location save goes, so a later HandleContinue finds none and hides Continue.
            Saver.Delete(TransitionManager.Scenes.Location_03.ToString());
            Saver.Delete(TransitionManager.Scenes.Location_02.ToString());
            Saver.Delete(TransitionManager.Scenes.Location_01.ToString());

            Inventory.Inventory.RemoveAllIdols();

            TransitionManager.Instance.Transition(TransitionManager.Scenes.IntroScene);
        }

        void OnNewGameCanceled()
        {
            
        }

        public void OnRewardsButtonClick()
        {
            
        }

        public void OnOptionsButtonClick()
        {
            PanelOptions.Show();
        }

        public void OnHelpButtonClick()
        {
            PanelHelp.Show();
        }

        public void OnExitButtonClick()
        {
            Application.Quit();
        }

        private void OnCurrentProfileChanged()
        {
            HandleContinue();
        }

        /// <summary>
        /// Checks from Location_03 down so the furthest save wins: with saves for Location_01 and
        /// Location_02, Continue loads Location_02 together with UI.
        /// </summary>
        void HandleContinue()
        {
            if (Saver.ifSaved(TransitionManager.Scenes.Location_03.ToString()))
            {
                ContinueScene = TransitionManager.Scenes.Location_03 | TransitionManager.Scenes.UI;
                SetContinueButtonState(true);
            }
            else if (Saver.ifSaved(TransitionManager.Scenes.Location_02.ToString()))
            {
                ContinueScene = TransitionManager.Scenes.Location_02 | TransitionManager.Scenes.UI;
                SetContinueButtonState(true);
            }
            else if (Saver.ifSaved(TransitionManager.Scenes.Location_01.ToString()))
            {
                ContinueScene = TransitionManager.Scenes.Location_01 | TransitionManager.Scenes.UI;
                SetContinueButtonState(true);
            }
            else
            {
                // Nothing saved: Continue is hidden and its target falls back to the menu itself.
                ContinueScene = TransitionManager.Scenes.MainMenu;
                SetContinueButtonState(false);
            }
        }
    }
}
