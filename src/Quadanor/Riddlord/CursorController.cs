/*
 * Replaces the system cursor with a UI cursor that follows the mouse. Each frame the mouse
 * position is converted into ParentTransform's local space and applied to the cursor container,
 * and the animator's Blend parameter switches to 1 while the left or right button is held. The
 * system cursor is hidden while the component is enabled and the application has focus, and shown
 * again on focus loss, pause or disable.
 */
using UnityEngine;

namespace Quadanor.Riddlord
{
    public class CursorController : MonoBehaviour
    {
        public Animator CursorAnimator;

        public RectTransform CursorContainerTransform;
        public RectTransform ParentTransform;
        public UnityEngine.Camera Camera;

        public Vector2 ScreenPoint;
        public Vector2 LocalPoint;

        [SerializeField]
        bool m_isAnyButtonPressed = false;
        public bool IsAnyButtonPressed
        {
            get { return m_isAnyButtonPressed; }
            set
            {
                // Only a change reaches the animator, though Update assigns the value every frame.
                if (m_isAnyButtonPressed != value)
                {
                    m_isAnyButtonPressed = value;
                    CursorAnimator.SetFloat("Blend", value ? 1 : 0f);
                }
            }
        }

        void OnApplicationFocus(bool hasFocus)
        {
            Cursor.visible = !hasFocus;
        }

        void OnApplicationPause(bool pause)
        {
            Cursor.visible = pause;
        }

        private void OnEnable()
        {
            Cursor.visible = false;
        }

        private void OnDisable()
        {
            Cursor.visible = true;
        }

        void Update()
        {
            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                IsAnyButtonPressed = true;
            }
            else
            {
                IsAnyButtonPressed = false;
            }

            ScreenPoint = Input.mousePosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ParentTransform, Input.mousePosition, Camera, out LocalPoint);
            CursorContainerTransform.anchoredPosition = LocalPoint;
        }
    }
}
