/*
 * Drives the inventory preview panel. When the inventory's preview item changes, it shows the
 * PreviewItem whose name matches and hides the others. Drag events rotate the shown item with one
 * pointer and pinch-scale it with two. Scroll from ScrollFocusManager's preview channel also
 * scales it. m_currentPointers holds the pointers between begin and end drag. Start needs
 * InventoryUI, ScrollFocusManager and an object named "CameraUI" to exist.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Managers;

namespace Quadanor.Riddlord.Inventory
{
    public class PreviewItemController : Quadanor.Core.Singleton<PreviewItemController>, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IEndDragHandler
    {

        #region Fields
        /// <summary>
        /// Gates all three drag handlers; OnDisable sets it back to true.
        /// </summary>
        public bool AllowDrag = true;
        /// <summary>
        /// True from a begin drag until the next end drag.
        /// </summary>
        public bool isDragHappened = false;
        public Transform itemHolder;
        /// <summary>
        /// Only for Preview Items
        /// </summary>
        public UnityEngine.Camera CameraPreview;
        public float DefaultFOV;
        public float MaxFOV = 90f;
        public float MinFOV = 30f;
        bool m_isInTransition;
        bool m_isPanelActive;
        /// <summary>
        /// Pointers added by OnBeginDrag; the first two entries are used for the pinch.
        /// </summary>
        List<PointerEventData> m_currentPointers = new List<PointerEventData>();
        PreviewItem m_activePreviewItem;
        /// <summary>
        /// Minimum change, in screen pixels, in the distance between two pointers before a pinch
        /// scales the item.
        /// </summary>
        float m_zoomThreshold = 5f;
        #endregion
        #region PropertyFields
        /// <summary>
        /// The setter logs only when the value actually changes.
        /// </summary>
        private PreviewItem ActivePreviewItem
        {
            get { return m_activePreviewItem; }
            set
            {
                if (m_activePreviewItem != value)
                {
                    m_activePreviewItem = value;
                    if(m_activePreviewItem == null)
                    {
                        Debug.Log("Active Preview Item: " + m_activePreviewItem);
                    }
                    else
                    {
                        Debug.Log("Active Preview Item: " + m_activePreviewItem.itemName);
                    }
                }
            }
        }

        public bool IsPanelActive
        {
            get { return m_isPanelActive; }
            set { m_isPanelActive = value; }
        }
        #endregion

        #region MonoBehaviour
        // Use this for initialization
        void Start()
        {
            InventoryUI.Instance.OnPreviewItemChanged.AddListener(OnPreviewItemChanged);
            ScrollFocusManager.Instance.OnPreviewScrollDeltaChanged.AddListener(OnScrollDeltaChanged);
            CameraPreview = GameObject.Find("CameraUI").GetComponent<UnityEngine.Camera>();
            // The camera's field of view at Start becomes the value that ResetFieldOfView
            // restores.
            DefaultFOV = CameraPreview.fieldOfView;
        }
        private void OnEnable()
        {
            // The argument is ignored, because OnPreviewItemChanged reads the name from
            // InventoryUI itself.
            OnPreviewItemChanged(string.Empty);
        }
        private void OnDisable()
        {
            SetDragState(true);
        }

        #endregion
        #region Public Methods
        public void OnPreviewItemChanged(string itemName)
        {
            if (InventoryUI.Instance.PreviewItem == null)
            {
                return;
            }
            // Replaces the incoming name with the preview object name of the assigned item.
            itemName = InventoryUI.Instance.PreviewItem.AssignedItem.previewObjectName;
            // Every matching preview is reset to minimum scale and shown. If several match, the
            // last one becomes active. If none match, all are hidden and ActivePreviewItem keeps
            // its previous value.
            foreach (PreviewItem item in InventoryUI.Instance.PreviewItems)
            {
                if (item.itemName == itemName)
                {
                    ActivePreviewItem = item;
                    item.ResetScale();
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }

        }

        void OnScrollDeltaChanged(Vector2 scrollDelta)
        {
            // A scroll before any match scales nothing.
            if (ActivePreviewItem != null)
            {
                ActivePreviewItem.SetScale(scrollDelta.y);
            }
        }
        #endregion
        #region Panel Control Methods
        /// <summary>
        /// The BaseEventData overloads let EventTriggerExtended call these handlers. The `as` cast
        /// gives null for events that are not PointerEventData.
        /// </summary>
        public void OnBeginDrag(BaseEventData eventData)
        {
            OnBeginDrag(eventData as PointerEventData);
        }
        public void OnBeginDrag(PointerEventData eventData)
        {

            if (m_isInTransition | !AllowDrag)
            {
                return;
            }

            // With at most one touch (a mouse gives zero), the list is cleared so pointers from an
            // earlier gesture don't count toward the pinch.
            if (Input.touchCount <= 1)
            {
                m_currentPointers.Clear();
            }

            m_currentPointers.Add(eventData);
            isDragHappened = true;
        }
        public void OnDrag(BaseEventData eventData)
        {
            OnDrag(eventData as PointerEventData);
        }
        public void OnDrag(PointerEventData eventData)
        {
            if (m_isInTransition | !AllowDrag | ActivePreviewItem == null)
            {
                return;
            }

            // One pointer rotates the item and two pinch it. With three or more pointers, nothing
            // happens.
            if (m_currentPointers.Count == 1)
            {
                ActivePreviewItem.SetRotationWithDelta(eventData.delta);
            }
            else if (m_currentPointers.Count == 2)
            {
                PointerEventData point1 = m_currentPointers[0];
                PointerEventData point2 = m_currentPointers[1];
                float currentDistance = 0.0f;
                float newDistance = 0.0f;
                float delta = 0.0f;

                currentDistance = Vector2.Distance(point1.position, point2.position);
                // Example: two pointers 100 px apart each move 4 px outward, so the new distance
                // is 108 and delta is 8. That exceeds 5, so SetScale(8) runs, and PreviewItem
                // limits it to 0.03.
                newDistance = Vector2.Distance(point1.position + point1.delta, point2.position + point2.delta);
                delta = newDistance - currentDistance;

                if (Mathf.Abs(currentDistance - newDistance) > m_zoomThreshold)
                {
                    ActivePreviewItem.SetScale(delta);
                }
            }
        }

        public void OnEndDrag(BaseEventData eventData)
        {
            OnEndDrag(eventData as PointerEventData);
        }
        public void OnEndDrag(PointerEventData eventData)
        {

            if (m_isInTransition | !AllowDrag)
            {
                return;
            }


            // Removes the ending pointer by pointerId and keeps the others for the rest of a
            // multi-touch gesture.
            m_currentPointers = m_currentPointers.Where(x => x.pointerId != eventData.pointerId).ToList();
            isDragHappened = false;
        }
        public void SetDragState(bool state)
        {
            AllowDrag = state;
        }
        #endregion
        #region Camera Methods
        public void ResetFieldOfView()
        {
            CameraPreview.fieldOfView = DefaultFOV;
        }

        public void ResetItemRotationAndScale(float duration)
        {
            if (ActivePreviewItem != null)
            {
                // Runs on CoroutineHandler's instance, so StopAllCoroutines on this component does
                // not stop the reset.
                CoroutineHandler.Instance.StartCoroutine(ActivePreviewItem.ResetScaleRotation(duration));
            }
        }

        public void ResetFieldOfViewAnimated()
        {
            // Stops any earlier run of this component's coroutines so two easings don't fight.
            StopAllCoroutines();
            StartCoroutine(ResetFieldOfViewCoroutine());
        }

        /// <summary>
        /// Eases the active item's local scale toward Vector3.one. At speed 1, lerp reaches 1 after
        /// about one second.
        /// </summary>
        IEnumerator ResetFieldOfViewCoroutine()
        {
            float lerp = 0f;
            float speed = 1f;

            while (lerp != 1f)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0f, 1f);
                ActivePreviewItem.Transform.localScale = Vector3.Lerp(ActivePreviewItem.Transform.localScale, Vector3.one, lerp);
                
                yield return null;
            }
        }
        #endregion
    }
}
