/*
 * Passes the inventory's preview panel closed event on to a UnityEvent assigned in the inspector,
 * so objects can react without referencing InventoryUI.
 */
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Riddlord.Inventory;
using Quadanor.Core;

namespace Quadanor.Riddlord.Inventory
{
    public class PreviewPanelClosedSubscriber : MonoBehaviour
    {
        public UnityEvent Event;
        // Use this for initialization
        public void Start()
        {
            InventoryUI.Instance.OnPreviewPanelClosedEvent.AddListener(OnPanelClosed);
        }

        void OnPanelClosed()
        {
            if (Event != null)
            {
                Event.Invoke();
            }
        }
    }
}
