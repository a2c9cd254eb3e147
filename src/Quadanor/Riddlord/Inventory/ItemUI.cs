/*
 * Controls one slot in the scrolling inventory list. Selected and preview highlights are shown
 * through alpha on two image pairs. SetState fades them over frames, or snaps them with
 * SetStateImmediately when the object is inactive. Each slot subscribes to the list's scroll
 * changes in Start and then resizes and fades itself by its vertical position. Scroll-wheel input
 * over the slot is passed on through OnScrollEvent.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Quadanor.Core.Events;
using Quadanor.Core.InventorySystem.UnityComponents;

namespace Quadanor.Riddlord.Inventory
{
    public class ItemUI : ItemUIBase, IScrollHandler
    {
        /// <summary>
        /// These bounds are compared with the slot's absolute world-space y. Below the start the
        /// slot is full size and opaque; between the two it shrinks and fades; past the finish it
        /// stays at the curves' t = 0 value.
        /// </summary>
        private static float ScrollThresholdStart = 0.27f;
        private static float ScrollThresholdFinish = 0.37f;

        public EventVector2 OnScrollEvent;
        public Image ImageSelected;
        public Image ImageSelectedOverlay;
        public Image ImagePreview;
        public Image ImagePreviewOverlay;
        public CanvasGroup CanvasGroup;

        public GameObject GameObject;
        public Transform Transform;
        /// <summary>
        /// Refreshed on each CalculateScaleAndOpacity call.
        /// </summary>
        public Vector3 Position;

        private Coroutine m_setStateCoroutine;
        private RectTransform m_slotTransform;

        protected override void Awake()
        {
            base.Awake();
            m_slotTransform = GetComponent<RectTransform>();

            GameObject = gameObject;
            Transform = transform;
        }

        private void Start()
        {
            // InventoryUI.Instance must exist by Start; every slot then recomputes its look
            // whenever the list scrolls.
            InventoryUI.Instance.SlotsScroll.onValueChanged.AddListener(OnScrollValueChanged);
        }

        public void ClearItem()
        {
            // The null path in SetItem also resets the state to IDLE with no fade.
            SetItem(null);
        }

        //// Button listener
        public void OnDoubleClick()
        {
            InventoryUI.Instance.OnItemDoubleClick(this);
        }

        //// Button listener
        public void OnSingleClick()
        {
            InventoryUI.Instance.OnItemSingleClick(this);
        }

        public override void SetStateImmediately(ItemState state)
        {
            if (m_setStateCoroutine != null)
            {
                StopCoroutine(m_setStateCoroutine);
            }

            // Each state shows only its own image pair at 0.75 alpha; IDLE hides all four.
            float selectedTarget = (state == ItemState.SELECTED) ? 0.75f : 0;
            float previewTarget = (state == ItemState.PREVIEW) ? 0.75f : 0;

            SetAlpha(ImageSelected, selectedTarget);
            SetAlpha(ImageSelectedOverlay, selectedTarget);
            SetAlpha(ImagePreview, previewTarget);
            SetAlpha(ImagePreviewOverlay, previewTarget);
        }

        public override void SetState(ItemState state)
        {
            // Unity cannot start a coroutine on an inactive object, so the state is applied at
            // once instead.
            if (!GameObject.activeInHierarchy)
            {
                SetStateImmediately(state);
                return;
            }

            if (m_setStateCoroutine != null)
            {
                StopCoroutine(m_setStateCoroutine);
            }

            m_setStateCoroutine = StartCoroutine(SetStateCoroutine(state));
        }

        private IEnumerator SetStateCoroutine(ItemState state)
        {
            float lerp = 0;
            float speed = 2;
            float selectedTarget = (state == ItemState.SELECTED) ? 0.75f : 0;
            float previewTarget = (state == ItemState.PREVIEW) ? 0.75f : 0;

            // Same eased fade as the idol slot: lerp is clamped to reach 1, taking about half a
            // second, and each frame blends from the current alpha.
            while (lerp != 1f)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);

                SetAlpha(ImageSelected, Mathf.Lerp(ImageSelected.color.a, selectedTarget, lerp));
                SetAlpha(ImageSelectedOverlay, Mathf.Lerp(ImageSelectedOverlay.color.a, selectedTarget, lerp));

                SetAlpha(ImagePreview, Mathf.Lerp(ImagePreview.color.a, previewTarget, lerp));
                SetAlpha(ImagePreviewOverlay, Mathf.Lerp(ImagePreviewOverlay.color.a, previewTarget, lerp));

                yield return null;
            }
        }

        private void SetAlpha(Image image, float alpha)
        {
            Color c = image.color;
            c.a = alpha;

            image.color = c;
        }

        private void OnScrollValueChanged(Vector2 scrollDelta)
        {
            CalculateScaleAndOpacity();
        }

        public void CalculateScaleAndOpacity()
        {
            Position = Transform.position;

            float yPos = Mathf.Abs(m_slotTransform.position.y);

            if (yPos > ScrollThresholdStart)
            {
                // Example: yPos 0.32 gives (0.32 - 0.27) / 0.10 = 0.5, so t = 0.5; yPos 0.37 or
                // more gives t = 0.
                float t = 1.0f - Mathf.Clamp((yPos - ScrollThresholdStart) / (ScrollThresholdFinish - ScrollThresholdStart), 0.0f, 1.0f);
                m_slotTransform.localScale = Vector3.one * InventoryUI.Instance.ScaleCurve.Evaluate(t);

                // Fades faster than the scale changes: t = 0.5 gives t2 = 0.5, t at or below 0.25
                // gives 0, and t at or above 0.75 gives 1.
                float t2 = Mathf.Clamp(t * 2 - 0.5f, 0, 1);
                CanvasGroup.alpha = InventoryUI.Instance.AlphaCurve.Evaluate(t2);
            }
            else
            {
                // Inside the start band the slot is reset in full, which undoes any earlier
                // shrink.
                m_slotTransform.localScale = Vector3.one;
                CanvasGroup.alpha = 1;
            }
        }
        
        // IScrollHandler implementation.
        public void OnScroll(PointerEventData eventData)
        {
            // Guards against an event left unassigned in the inspector.
            if (OnScrollEvent != null)
            {
                OnScrollEvent.Invoke(eventData.scrollDelta);
            }
        }
    }
}
