/*
 * Asks a yes/no question. Show sets the title, hooks both buttons to Close plus the optional
 * caller callbacks, and displays the Dialogue panel through PanelsController. Close removes every
 * listener, so callbacks from an earlier question cannot fire on the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using Quadanor.Core.Localization;
using UnityEngine.Events;
using Quadanor.Riddlord.Managers;

namespace Quadanor.Riddlord.UI.Panels
{
    public class DialoguePanel : PanelBase
    {
        //Components
        public Button ButtonYes;
        public Button ButtonNo;
        public Text Title;

        //Methods
        public override void Show()
        {

        }
        public void Show(string title,UnityAction callbackYes, UnityAction callbackNo)
        {
            // Close is registered before the caller's callback, so it runs first and the panel
            // below is restored before the callback acts.
            ButtonYes.onClick.AddListener(Close);
            if(callbackYes!=null)
            ButtonYes.onClick.AddListener(() => callbackYes());
            
            ButtonNo.onClick.AddListener(Close);
            if (callbackNo != null)
                ButtonNo.onClick.AddListener(callbackNo);
            
            Title.text = title;
            PanelsController.Instance.ShowPanel(PanelType.Dialogue);   
        }
        public override void Close()
        {
            ButtonYes.onClick.RemoveAllListeners();
            ButtonNo.onClick.RemoveAllListeners();
            PanelsController.Instance.HidePanel(PanelType.Dialogue);
        }
    }
}
