/*
 * Tags this object at Awake as UI, Preview or Scene by its layer. It then forwards its scroll and
 * click events, with that tag, to ScrollFocusManager, which decides where they go.
 */
using Quadanor.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Managers
{
    public class ScrollFocusEventReceiver : MonoBehaviour, IScrollHandler, IPointerClickHandler
    {
        public ScrollFocusType EventType = ScrollFocusType.UI;
        void Awake()
        {
            var layer = gameObject.layer;
            // The tag from the layer overwrites the inspector value. Any layer other than "UI" or
            // "Preview" counts as Scene.
            if (layer == LayerMask.NameToLayer("UI"))
            {
                EventType = ScrollFocusType.UI;
            }
            else if (layer == LayerMask.NameToLayer("Preview"))
            {
                EventType = ScrollFocusType.Preview;
            }
            else
            {
                EventType = ScrollFocusType.Scene;
            }
        }

        public void OnScroll(PointerEventData eventData)
        {
            Singleton<ScrollFocusManager>.Instance.OnScrollHandler(EventType ,eventData.scrollDelta);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Singleton<ScrollFocusManager>.Instance.OnPointerClick(eventData.button, EventType);
        }
    }
}
