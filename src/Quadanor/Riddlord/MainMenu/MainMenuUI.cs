/*
 * On Start asks the PanelsController singleton to show the main-menu panel; the user-creation and
 * language handlers only write what they receive to the log.
 */
using Quadanor.Core;
using Quadanor.Core.Localization;
using Quadanor.Riddlord.UI.Panels;
using UnityEngine;

namespace Quadanor.Riddlord.MainMenu
{
    public class MainMenuUI : MonoBehaviour
    {
        public CreateUserPanel CreateUserPanel;
        public HelpPanel HelpPanel;
        public SelectLanguagePanel SelectLanguagePanel;
        public OptionsPanel OptionsPanel;

        void Start()
        {
            Singleton<PanelsController>.Instance.ShowPanel(PanelType.MainMenu, true);
        }
        
        void OnUserCreated(string userName)
        {
            Debug.Log("user name: " + userName);
        }
        
        void OnUserCreationCancel()
        {
            Debug.Log("user creation canceled");
        }
        
        void OnLanguageSelected(eLanguage language)
        {
            Debug.Log("selected language: " + language);
        }
    }
}
