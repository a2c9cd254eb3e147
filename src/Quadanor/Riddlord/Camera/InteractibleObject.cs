/*
 * Offers pointer handlers that take BaseEventData, so they can be wired to event-trigger entries.
 * The drag handlers forward to the camera orbit controller singleton, while a click only writes a
 * log line.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Camera
{
	public class InteractibleObject : MonoBehaviour
	{
		public CameraOrbitCenter OrbitCenter;

		public void OnPointerClick(BaseEventData eventData)
		{
			Debug.Log("on pointer click");
		}

		public void OnBeginDrag(BaseEventData eventData)
		{
			CameraOrbitController.Instance.OnBeginDrag(eventData);
		}

		public void OnDrag(BaseEventData eventData)
		{
			CameraOrbitController.Instance.OnDrag(eventData);
		}

		public void OnEndDrag(BaseEventData eventData)
		{
			CameraOrbitController.Instance.OnEndDrag(eventData);
		}
	}
}
