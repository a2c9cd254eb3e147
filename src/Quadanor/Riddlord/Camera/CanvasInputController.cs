/*
 * Forwards the global drag events raised by any EventTriggerExtended to the assigned
 * CameraOrbitController. This lets a drag that starts on any such trigger reach the camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Riddlord.EventSystems;

namespace Quadanor.Riddlord.Camera
{
	public class CanvasInputController : MonoBehaviour
	{
		[SerializeField]
		public CameraOrbitController CameraOrbitController;

		private void Awake()
		{
			gameObject.layer = LayerMask.NameToLayer("Default");
			gameObject.AddComponent<Managers.ScrollFocusEventReceiver>();
		}

		#region Event Trigger
		// ------------- ADD & REMOVE EVENTS -------------
		private void OnEnable()
		{
			// Subscribing in OnEnable and removing in OnDisable keeps the static global events
			// from holding handlers of disabled or destroyed objects, so the two sets of calls
			// must stay matched.
			EventTriggerExtended.AddGlobalListener(EventTriggerType.BeginDrag, OnBeginDrag);
			EventTriggerExtended.AddGlobalListener(EventTriggerType.Drag, OnDrag);
			EventTriggerExtended.AddGlobalListener(EventTriggerType.EndDrag, OnEndDrag);
		}

		private void OnDisable()
		{
			EventTriggerExtended.RemoveGlobalListener(EventTriggerType.BeginDrag, OnBeginDrag);
			EventTriggerExtended.RemoveGlobalListener(EventTriggerType.Drag, OnDrag);
			EventTriggerExtended.RemoveGlobalListener(EventTriggerType.EndDrag, OnEndDrag);
		}

		/// <summary>
		/// Each handler takes BaseEventData, and the PointerEventData listener type accepts it
		/// through delegate contravariance.
		/// </summary>
		public void OnBeginDrag(BaseEventData eventData)
		{
			CameraOrbitController.OnBeginDrag(eventData);
		}

		public void OnDrag(BaseEventData eventData)
		{
			CameraOrbitController.OnDrag(eventData);
		}

		public void OnEndDrag(BaseEventData eventData)
		{
			CameraOrbitController.OnEndDrag(eventData);
		}
		#endregion
	}
}
