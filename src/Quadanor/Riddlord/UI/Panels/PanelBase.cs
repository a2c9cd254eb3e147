/*
 * Base panel with empty virtual Show and Close. PanelsController calls them through each entry's
 * Behaviour field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Riddlord.UI.Panels
{
    public class PanelBase : MonoBehaviour
    {
        public virtual void Show()
        {

        }
        public virtual void Close()
        {

        }
    }
}
