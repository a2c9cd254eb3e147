/*
 * Runs the pause menu found in the additively loaded pause scene. Show hooks the options,
 * exit-to-menu and unpause buttons and makes Pause the current panel. Close removes those
 * listeners and asks the PausePanelLoader to unload the pause scene. Exit to menu first asks for
 * confirmation through DialoguePanel and starts the scene transition only on Yes.
 */
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.UI;
using Quadanor.Riddlord.UI.Panels;
using Quadanor.Core.Localization;
using Quadanor.Core;

namespace Quadanor.Riddlord.UI.Panels
{
    public class PausePanel : PanelBase
    {
        public ScriptableLocalization LocalizationUI;

        //Panels
        public OptionsPanel OptionsPanel;
        public DialoguePanel DialoguePanel;

        //Components
        public Button ButtonOptions, ButtonExitToMenu, ButtonUnpause;
        //Methods
        public override void Show()
        {
            ButtonOptions.onClick.AddListener(() => OptionsPanel.Show());
            // The dialogue opens over Pause, so PanelsController pushes Pause and brings it back
            // when the dialogue closes.
            ButtonExitToMenu.onClick.AddListener(() => DialoguePanel.Show(LocalizationUI.GetText(52), OnMainMenuConfirmed, OnMainMenuCanceled));
            ButtonUnpause.onClick.AddListener(Close);

            PanelsController.Instance.ShowPanel(PanelType.Pause);
        }

        public override void Close()
        {
            ButtonOptions.onClick.RemoveAllListeners();
            ButtonExitToMenu.onClick.RemoveAllListeners();
            ButtonUnpause.onClick.RemoveAllListeners();
            // A PausePanelLoader must exist in a loaded scene for this lookup to succeed.
            FindObjectOfType<PausePanelLoader>().Unload();
        }

        void OnMainMenuConfirmed()
        {
            TransitionManager.Instance.Transition(TransitionManager.Scenes.MainMenu);
        }

        void OnMainMenuCanceled()
        {
            
        }
    }
}
