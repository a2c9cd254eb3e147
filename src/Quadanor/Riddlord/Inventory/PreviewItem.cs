/*
 * A UI preview object that the user spins and zooms. Drag deltas turn it about its own position,
 * and scale changes are limited per call and kept within a fixed uniform range. A coroutine eases
 * rotation and scale back to their defaults. Enabling and disabling the object raise events
 * assigned in the inspector.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Inventory
{
    public class PreviewItem : MonoBehaviour
    {
        #region Events
        public UnityEvent OnDisableEvent;
        public UnityEvent OnEnableEvent;
        #endregion
        #region Public Fields
        public string itemName;
        /// <summary>
        /// Separate multipliers for horizontal and vertical drag rotation; assigning Vector3.one to
        /// a Vector2 drops z.
        /// </summary>
        public Vector2 RotationSpeed = Vector3.one;
        public bool AllowZoom= true;
        #endregion

        #region Private Fields
        RectTransform m_transform;
        const float PREVIEW_ITEM_ROTATION_SPEED = 20f;
        const float PREVIEW_ITEM_MIN_SCALE = 1.5f;
        const float PREVIEW_ITEM_MAX_SCALE = 2f;
        float m_zoomDelta = 0.03f;
        #endregion

        #region Properties
        /// <summary>
        /// Looks up the RectTransform once and reuses the cached value on later calls.
        /// </summary>
        public RectTransform Transform
        {
            get
            {
                if (m_transform == null)
                {
                    m_transform = GetComponent<RectTransform>();
                }
                return m_transform;
            }
        }
        #endregion

        #region MonoBehaviour Methods
        private void OnEnable()
        {
            if (OnEnableEvent != null)
            {
                Debug.Log(gameObject.name + ": OnEnableEvent");
                OnEnableEvent.Invoke();
            }
        }
        private void OnDisable()
        {
            if (OnDisableEvent != null)
            {
                Debug.Log(gameObject.name + ": OnDisableEvent");
                OnDisableEvent.Invoke();
            }
        }
        #endregion

        #region Public Methods
        public void SetRotationWithDelta(Vector3 dragDelta)
        {
            // Horizontal drag spins the item about world up, and vertical drag spins it about
            // world right. Example: dragDelta.x 10, deltaTime 0.016, RotationSpeed.x 1 gives 20 ×
            // 10 × 0.016 = 3.2 degrees.
            Transform.RotateAround(Transform.position, -Vector3.up, PREVIEW_ITEM_ROTATION_SPEED * dragDelta.x * Time.deltaTime * RotationSpeed.x);
            Transform.RotateAround(Transform.position, -Vector3.right, PREVIEW_ITEM_ROTATION_SPEED * -dragDelta.y * Time.deltaTime * RotationSpeed.y);
        }

        public void SetScale(float swipeDelta)
        {
            if (AllowZoom)
            {
                // Example: a swipe of 0.5 becomes 0.03. A scale of 1.98 then becomes 2.01, which
                // clamps to 2. Only x is clamped and copied to all axes, which keeps the scale
                // uniform.
                swipeDelta = Mathf.Clamp(swipeDelta, -m_zoomDelta, m_zoomDelta);
                Vector3 scale = Transform.localScale + Vector3.one * swipeDelta;
                scale = Vector3.one * Mathf.Clamp(scale.x, PREVIEW_ITEM_MIN_SCALE, PREVIEW_ITEM_MAX_SCALE);
                Transform.localScale = scale;
            }
        }

        public void ResetScale()
        {
            Transform.localScale = Vector3.one * PREVIEW_ITEM_MIN_SCALE;
        }

        public IEnumerator ResetScaleRotation(float duration)
        {
            float lerp = 0f;
            float speed = 1.0f / duration;

            Quaternion defaultRotation = Quaternion.Euler(Vector3.zero);
            // The reset targets the minimum zoom scale, the same value ResetScale uses.
            Vector3 defaultScale = PREVIEW_ITEM_MIN_SCALE * Vector3.one;

            // Each frame blends from the current value toward the default with a growing factor,
            // so the easing speeds up. The loop ends only when the clamp yields exactly 1, after
            // about `duration` seconds, at which point both values equal the defaults.
            while (lerp != 1f)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0f, 1f);
                Transform.localRotation = Quaternion.Slerp(Transform.localRotation, defaultRotation, lerp);
                Transform.localScale = Vector3.Lerp(Transform.localScale, defaultScale, lerp);

                yield return null;
            }
        }
        #endregion
    }
}
