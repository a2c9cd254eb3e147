/*
 * Routes scroll and click input tagged by ScrollFocusEventReceiver. Scroll on Preview objects goes
 * to OnPreviewScrollDeltaChanged, which PreviewItemController listens to. Scroll on Scene objects
 * goes to OnSceneScrollDeltaChanged, and right clicks on Scene objects go to
 * OnScenePointerRightClick. Other input is ignored. A UI camera is also found on demand.
 */
using Quadanor.Core;
using Quadanor.Core.Events;
using Quadanor.Riddlord.Inventory;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Managers
{
    public class ScrollFocusManager : Singleton<ScrollFocusManager>
    {

        public EventVector2 OnSceneScrollDeltaChanged = new EventVector2();
        public EventVector2 OnPreviewScrollDeltaChanged = new EventVector2();
        public UnityEvent OnScenePointerRightClick = new UnityEvent();

        UnityEngine.Camera m_uiCamera;
        GameObject m_uiCameraObject;
        public UnityEngine.Camera UICamera
        {
            get
            {
                // Searches again by the name "CameraUI" when no camera is cached or the cached
                // camera's object is inactive.
                if (m_uiCamera == null ||
                    (m_uiCameraObject != null && !m_uiCameraObject.activeInHierarchy))
                {
                    m_uiCameraObject = GameObject.Find("CameraUI");

                    if (m_uiCameraObject != null)
                    {
                        m_uiCamera = m_uiCameraObject.GetComponent<UnityEngine.Camera>();
                    }

                    // Make sure the camera is fully there
                    if (m_uiCamera != null)
                    {
                        // If the search found nothing, the old camera stays cached along with its
                        // inactive object, so the next call searches again. A destroyed camera
                        // clears the cached object instead.
                        m_uiCameraObject = m_uiCamera.gameObject;
                    }
                    else
                    {
                        m_uiCameraObject = null;
                    }
                }

                return m_uiCamera;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public void OnScrollHandler(ScrollFocusType eventType, Vector2 scrollDelta)
        {
            switch (eventType)
            {
                // Scroll over UI objects is dropped here.
                case ScrollFocusType.UI:
                    break;
                case ScrollFocusType.Preview:
                    if (OnPreviewScrollDeltaChanged != null)
                    {
                        OnPreviewScrollDeltaChanged.Invoke(scrollDelta);
                    }
                    break;
                case ScrollFocusType.Scene:
                    if (OnSceneScrollDeltaChanged != null)
                    {
                        OnSceneScrollDeltaChanged.Invoke(scrollDelta);
                    }
                    break;
                default:
                    break;
            }

        }

        public void OnPointerClick(PointerEventData.InputButton button, ScrollFocusType eventType)
        {
            // Only a right click on a Scene object raises an event; every other button and tag
            // combination does nothing.
            switch (button)
            {
                case PointerEventData.InputButton.Left:
                    break;
                case PointerEventData.InputButton.Right:
                    switch (eventType)
                    {
                        case ScrollFocusType.UI:
                            break;
                        case ScrollFocusType.Preview:
                            break;
                        case ScrollFocusType.Scene:
                            if (OnScenePointerRightClick != null)
                            {
                                OnScenePointerRightClick.Invoke();
                            }
                            break;
                        default:
                            break;
                    }

                    break;
                case PointerEventData.InputButton.Middle:
                    break;
                default:
                    break;
            }
        }
    }
}
