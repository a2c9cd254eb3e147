/*
 * Forwards a pointer event to OnPointerDoubleClickEvent only when its click count is exactly 2, so
 * a third rapid click (count 3) does not fire again. The argument must be a PointerEventData.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Quadanor.Core.Events;

namespace Quadanor.Riddlord.EventSystems
{
	public class PointerDoubleClickEventTrigger : MonoBehaviour
	{
		public EventPointerEventData OnPointerDoubleClickEvent = new EventPointerEventData();

		public void OnPointerDoubleClick(BaseEventData baseEventData)
		{
			var eventData = (PointerEventData)baseEventData;

			if(eventData.clickCount == 2)
				if(OnPointerDoubleClickEvent != null)
					OnPointerDoubleClickEvent.Invoke(eventData);
		}
	}
}
