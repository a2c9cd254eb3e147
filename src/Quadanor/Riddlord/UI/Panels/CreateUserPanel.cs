/*
 * Asks the player for a user name. Show wires OK and Cancel to close the panel and then run the
 * caller's optional callbacks, and the OK callback gets InputText's text as it is at click time.
 * Close strips every listener, so each Show starts with a fresh set.
 */
using UnityEngine;
using UnityEngine.UI;
using Quadanor.Core;
using UnityEngine.Events;

namespace Quadanor.Riddlord.UI.Panels
{
    public class CreateUserPanel : PanelBase
    {
        //Components
        public Button ButtonOk;
        public Button ButtonCancel;
        public Text InputText;

        //Methods
        public override void Show()
        {
            // With no callbacks, either button only closes the panel.
            Show(null, null);
        }
        public void Show(UnityAction<string> callbackOk, UnityAction callbackCancel)
        {
            // Close is added before the callback, so it runs first and the panel is hidden before
            // the caller reacts.
            ButtonOk.onClick.AddListener(Close);
            if (callbackOk != null)
                ButtonOk.onClick.AddListener(() => callbackOk(InputText.text));
            
            ButtonCancel.onClick.AddListener(Close);
            if(callbackCancel!=null)
            ButtonCancel.onClick.AddListener(callbackCancel);

            PanelsController.Instance.ShowPanel(PanelType.CreateUser);
            // Cleared on every Show, so a reopened prompt never shows the previous name.
            InputText.text = string.Empty;
        }

        public override void Close()
        {
            ButtonOk.onClick.RemoveAllListeners();
            ButtonCancel.onClick.RemoveAllListeners();
            PanelsController.Instance.HidePanel(PanelType.CreateUser);
        }
    }
}
