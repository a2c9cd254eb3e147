/*
 * Extends Unity's EventTrigger so that drag callbacks run this object's own entries and are also
 * rebroadcast through three static events any script can subscribe to. A static IsDragHappened
 * flag is set on BeginDrag and cleared on EndDrag. While it is set, clicks on every instance are
 * ignored, and DoubleTapEvent reads it too. Clicks are also dropped while the camera orbit
 * controller is in transition, after SetActive(false), and for the right mouse button.
 */
using UnityEngine.Events;
using Quadanor.Core.Events;
using Quadanor.Riddlord.Camera;
using Quadanor.Riddlord.EventSystems;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.EventSystems
{
    /// <summary>
    /// Extended from standard event trigger.
    /// Implements global drag event. Needs for add item view gragment on inventory pabel on top.
    /// </summary>
    public class EventTriggerExtended : UnityEngine.EventSystems.EventTrigger
    {
        /// <summary>
        /// If equal false then pointer clicks are ignored.
        /// </summary>
        bool IsEnable = true;

        /// <summary>
        /// Per instance: when false, this trigger's drags run only its own entries and skip the
        /// static events.
        /// </summary>
        public bool InvokeGlobalDragEvents = true;
        /// <summary>
        /// Static, so these events are shared by all instances and kept across scene loads;
        /// subscribers must remove their own handlers.
        /// </summary>
        public static EventPointerEventData GlobalOnBeginDrag = new EventPointerEventData();
        public static EventPointerEventData GlobalOnDrag = new EventPointerEventData();
        public static EventPointerEventData GlobalOnEndDrag = new EventPointerEventData();
        /// <summary>
        /// One flag for all instances: a drag on one trigger suppresses clicks on every other
        /// trigger until its EndDrag.
        /// </summary>
        public static bool IsDragHappened = false;

        private void Awake()
		{
            gameObject.AddComponent<Managers.ScrollFocusEventReceiver>();
        }

        public void AddListener(EventTriggerType eventType, UnityEngine.Events.UnityAction<BaseEventData> callback)
        {
            Entry entry = new Entry();
            entry.eventID = eventType;
            // Wrapping in a lambda means the entry holds a different delegate from callback, so
            // RemoveListener with callback would not match it.
            entry.callback.AddListener((eventData) => { callback(eventData); });
            triggers.Add(entry);
        }

        public static void AddGlobalListener(EventTriggerType eventType, UnityEngine.Events.UnityAction<PointerEventData> callback)
        {
            // Only the three drag types are routed; any other type is ignored without error.
            switch (eventType)
            {
                case EventTriggerType.BeginDrag:
                    GlobalOnBeginDrag.AddListener(callback);
                    break;

                case EventTriggerType.Drag:
                    GlobalOnDrag.AddListener(callback);
                    break;

                case EventTriggerType.EndDrag:
                    GlobalOnEndDrag.AddListener(callback);
                    break;
            }
        }

        public static void RemoveGlobalListener(EventTriggerType eventType, UnityEngine.Events.UnityAction<PointerEventData> callback)
        {
            switch (eventType)
            {
                case EventTriggerType.BeginDrag:
                    GlobalOnBeginDrag.RemoveListener(callback);
                    break;

                case EventTriggerType.Drag:
                    GlobalOnDrag.RemoveListener(callback);
                    break;

                case EventTriggerType.EndDrag:
                    GlobalOnEndDrag.RemoveListener(callback);
                    break;
            }
        }

        static void InvokeGlobalListener(EventTriggerType eventType, PointerEventData eventData)
        {
            switch (eventType)
            {
                case EventTriggerType.BeginDrag:
                    GlobalOnBeginDrag.Invoke(eventData);
                    break;

                case EventTriggerType.Drag:
                    GlobalOnDrag.Invoke(eventData);
                    break;

                case EventTriggerType.EndDrag:
                    GlobalOnEndDrag.Invoke(eventData);
                    break;
            }
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            // The count is read once before the loop, so entries that a callback appends are not
            // run in this pass.
            for (int i = 0, imax = triggers.Count; i < imax; ++i)
            {
                var ent = triggers[i];
                if (ent.eventID == id && ent.callback != null)
                    ent.callback.Invoke(eventData);
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // Set before any callback runs, so listeners already see the drag in progress.
            IsDragHappened = true;
            Execute(EventTriggerType.BeginDrag, eventData);
            if (InvokeGlobalDragEvents)
                InvokeGlobalListener(EventTriggerType.BeginDrag, eventData);
        }

        /// <summary>
        /// Raises the drag event.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public override void OnDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.Drag, eventData);
            if (InvokeGlobalDragEvents)
                InvokeGlobalListener(EventTriggerType.Drag, eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            // Cleared before the callbacks run, so they see the drag as finished.
            IsDragHappened = false;

            Execute(EventTriggerType.EndDrag, eventData);
            if (InvokeGlobalDragEvents)
                InvokeGlobalListener(EventTriggerType.EndDrag, eventData);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
			if (IsDragHappened)
			{
				return;
			}

            if(CameraOrbitController.Instance.IsInTransition)
                return;

			if(!IsEnable)
			{
				return;
			}

			// Right-button clicks never reach the PointerClick entries, and base OnPointerClick is
			// not called.
			if(eventData.button != PointerEventData.InputButton.Right)
                Execute(EventTriggerType.PointerClick, eventData);
        }

		public void SetActive(bool value)
		{
			// Disabling the component stops the event system from calling it. IsEnable also blocks
			// clicks if OnPointerClick is called directly.
			this.enabled = value;
			IsEnable = value;
		}

        public void SetInvokeGlobalDragEvents(bool state)
        {
            InvokeGlobalDragEvents = state;
        }
    }
}
