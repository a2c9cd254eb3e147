/*
 * Connects begin drag, drag and end drag triggers on this object's EventTriggerExtended to the
 * PreviewItemController singleton's handlers. Drags on this panel then rotate and pinch-zoom the
 * preview item.
 */
using UnityEngine;
using Quadanor.Riddlord.EventSystems;
using UnityEngine.EventSystems;
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;

namespace Quadanor.Riddlord.Inventory
{
    public class PreviewPanelDragSubscriber : MonoBehaviour {
        EventTriggerExtended m_eventTriggerExtended;

        EventTriggerExtended eventTriggerExtended
        {
            get
            {
                if (m_eventTriggerExtended == null)
                {
                    m_eventTriggerExtended = GetComponent<EventTriggerExtended>();
                }
                return m_eventTriggerExtended;
            }
        }

        private void Awake()
        {
            // Wiring happens in Awake, so the controller singleton and the EventTriggerExtended
            // component must already be available at that point.
            eventTriggerExtended.AddListener(EventTriggerType.BeginDrag, Singleton<PreviewItemController>.Instance.OnBeginDrag);
            eventTriggerExtended.AddListener(EventTriggerType.Drag, Singleton<PreviewItemController>.Instance.OnDrag);
            eventTriggerExtended.AddListener(EventTriggerType.EndDrag, Singleton<PreviewItemController>.Instance.OnEndDrag);
        }
    }
}
