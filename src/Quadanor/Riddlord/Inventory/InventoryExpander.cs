/*
 * Slides the inventory panel between expanded and shrunk positions and keeps it aligned to the
 * side chosen by InventoryLayout. A button click toggles State and swaps the expander sprite. It
 * then starts coroutines that move the panel's anchored X toward the value for the current side
 * and state and, if a CanvasGroup is set, fade it while switching its input. Anchor changes
 * re-pivot, re-anchor and possibly mirror the panel, then snap it to the target X at once. The
 * layout listener is attached only while this component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Riddlord.Inventory
{
    public class InventoryExpander : MonoBehaviour
    {
        #region Public Fields

        public InventoryLayout Layout;
        public InventoryState State;
        public Sprite SpriteExpanded;
        public Sprite SpriteShrinked;
        public Image ExpanderImage;
        public CanvasGroup CanvasGroup;

        /// <summary>
        /// Anchored X for each side and state; GetTargetX picks one.
        /// </summary>
        public float ExpandedLeftX;
        public float ShrinkedLeftX;

        public float ExpandedRightX;
        public float ShrinkedRightX;
        /// <summary>
        /// On the right side, a scale of -1 mirrors the panel horizontally.
        /// </summary>
        public bool FlipX = true;

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Handles of the running animations, kept so a new click can stop them first.
        /// </summary>
        private Coroutine m_expanderCoroutine;
        private Coroutine m_alphaCoroutine;

        RectTransform m_inventoryTransform;

        #endregion Private Fields

        #region Private Methods

        void Awake()
        {
            m_inventoryTransform = GetComponent<RectTransform>();
        }

        private void OnEnable()
        {
            Layout.OnAnchorChanged.AddListener(OnAnchorValueChanged);
        }

        private void OnDisable()
        {
            Layout.OnAnchorChanged.RemoveListener(OnAnchorValueChanged);
        }

        public void OnButtonExpanderClick()
        {
            // Drives the CanvasGroup's input and fade: true only when expanding.
            bool active = false;
            // Any other State value is left as is, with active false.
            switch (State)
            {
                case InventoryState.EXPANDED:
                    State = InventoryState.SHRINKED;
                    active = false;
                    break;
                case InventoryState.SHRINKED:
                    State = InventoryState.EXPANDED;
                    active = true;
                    break;
            }

            var targetX = GetTargetX(Layout.Anchor, State);
            UpdateSprite();

            // - We're starting an animation, if it's already running, stop it and start a new one -
            // - This allows to handle situations when user interrupts an animation in the middle of it -
            if (m_expanderCoroutine != null) StopCoroutine(m_expanderCoroutine);
            m_expanderCoroutine = StartCoroutine(InventoryExpanderCoroutine(targetX));

            if (CanvasGroup != null)
            {
                if (m_alphaCoroutine != null) StopCoroutine(m_alphaCoroutine);
                m_alphaCoroutine = StartCoroutine(CanvasGroupAlphaCoroutine(active));
            } 
        }

        /// <summary>
        /// The argument is unused; the update methods read Layout.Anchor, which already holds the
        /// new value because the setter assigns it before invoking the event.
        /// </summary>
        private void OnAnchorValueChanged(InventorySide anchor)
        {
            UpdateAlignment();
            UpdatePosition();
            UpdateSprite();
        }

        /// <summary>
        /// LEFT pins pivot and anchor to the left edge with normal scale; RIGHT pins them to the
        /// right edge and mirrors when FlipX is set. NONE never arrives, because the layout setter
        /// rejects it.
        /// </summary>
        private void UpdateAlignment()
        {
            // - Flip X if needed
            switch (Layout.Anchor)
            {
                case InventorySide.LEFT:
                    

                    m_inventoryTransform.SetPivot(PivotPresets.MiddleLeft);
                    m_inventoryTransform.SetAnchor(AnchorPresets.VertStretchLeft);

                    m_inventoryTransform.localScale = new Vector3(1, 1, 1);

                    break;
                case InventorySide.RIGHT:

                    m_inventoryTransform.SetPivot(PivotPresets.MiddleRight);
                    m_inventoryTransform.SetAnchor(AnchorPresets.VertStretchRight);

                    m_inventoryTransform.localScale = new Vector3(FlipX ? -1 : 1, 1, 1);

                    break;
            }
        }
        private void UpdatePosition()
        {
            // Jumps straight to the target with no animation.
            m_inventoryTransform.anchoredPosition = new Vector2(GetTargetX(Layout.Anchor, State), m_inventoryTransform.anchoredPosition.y);
        }

        private void UpdateSprite()
        {
            switch (State)
            {
                case InventoryState.EXPANDED:
                    ExpanderImage.sprite = SpriteExpanded;
                    break;
                case InventoryState.SHRINKED:
                    ExpanderImage.sprite = SpriteShrinked;
                    break;
            }
        }

        /// <summary>
        /// Returns 0 for any side and state pair not listed.
        /// </summary>
        private float GetTargetX(InventorySide anchor, InventoryState state)
        {
            switch (state)
            {
                case InventoryState.EXPANDED:
                    switch (anchor)
                    {
                        case InventorySide.LEFT:
                            return ExpandedLeftX;
                        case InventorySide.RIGHT:
                            return ExpandedRightX;
                    }
                    break;
                case InventoryState.SHRINKED:
                    switch (anchor)
                    {
                        case InventorySide.LEFT:
                            return ShrinkedLeftX;
                        case InventorySide.RIGHT:
                            return ShrinkedRightX;
                    }
                    break;
            }

            return 0;
        }

        #endregion Private Methods

        #region Coroutines
        private IEnumerator InventoryExpanderCoroutine(float targetX)
        {
            float lerp = 0;
            float speed = 2;

            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);
                // Each frame lerps from the current X rather than the start X, with a growing
                // factor. At 60 fps and speed 2 the factor rises about 0.033 per frame: the first
                // frame covers 3.3% of the remaining gap, the fifteenth half of what is left, and
                // the thirtieth lands exactly on targetX.
                m_inventoryTransform.anchoredPosition = new Vector2(Mathf.Lerp(m_inventoryTransform.anchoredPosition.x, targetX, lerp), m_inventoryTransform.anchoredPosition.y);
                yield return null;
            }
        }

        private IEnumerator CanvasGroupAlphaCoroutine(bool active)
        {
            // Input is switched at once, before the fade, so a shrinking panel stops taking clicks
            // immediately.
            CanvasGroup.blocksRaycasts = active;
            CanvasGroup.interactable = active;
            float targetAlpha = active ? 1 : 0;
            float lerp = 0;
            float speed = 2;

            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);
                // Same easing as the slide, reaching the target alpha exactly when lerp hits 1.
                CanvasGroup.alpha = Mathf.Lerp(CanvasGroup.alpha, targetAlpha, lerp);

                yield return null;
            }
        }

        #endregion Coroutines
    }
}
