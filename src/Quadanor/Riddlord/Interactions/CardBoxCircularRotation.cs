/*
 * Turns a transform in fixed steps around one local axis as the pointer is dragged in a circle
 * around it on screen. OnBeginDrag records the start pointer position. OnDrag adds the angle swept
 * around the transform's screen-space pivot to Drag, and once that sum passes DragThreshold it
 * starts SnappingCoroutine to rotate by one SnappingStep in the drag's direction. Turn is raised
 * when the step lands. DisableCurrentCircleControl and the static BlockInputGlobal both stop drags
 * from rotating it.
 */
using System.Collections;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class CardBoxCircularRotation : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public delegate void TurnDelegate();

        public event TurnDelegate Turn;

        /// <summary>
        /// Static, so setting it blocks OnDrag on every instance at once.
        /// </summary>
        public static bool BlockInputGlobal = false;
        public UnityEvent OnPlaySound;

        public Camera Camera;
        public float Drag;
        public float SnapAngle;
        public bool Snapping;

        [Range(-1, 1)]
        public int Direction = 1;
        public float RotationSpeed = 1f;
        public float SnappingStep = 30;
        public float DragThreshold = 20;

        public AnimationCurve SnappingCurve;

        public Axis RotationAxis;

        public Transform CustomTransformToRotate;

        /// <summary>
        /// Set in Awake to CustomTransformToRotate when assigned, otherwise to this object's own
        /// transform.
        /// </summary>
        private Transform m_transform;
        private Vector2 m_pointerPositionPrevious;
        private bool m_circleSolved;

        void Awake()
        {
            if (CustomTransformToRotate != null)
                m_transform = CustomTransformToRotate;
            else
                m_transform = GetComponent<Transform>();

            // Records the starting local angle about the chosen axis in SnapAngle.
            switch (RotationAxis)
            {
                case Axis.X:
                    SnapAngle = m_transform.localEulerAngles.x;
                    break;
                case Axis.Y:
                    SnapAngle = m_transform.localEulerAngles.y;
                    break;
                case Axis.Z:
                    SnapAngle = m_transform.localEulerAngles.z;
                    break;
            }
        }

        public void DisableCurrentCircleControl()
        {
            // Nothing in this class clears it again, so begin, drag and end handling stop for
            // good.
            m_circleSolved = true;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (m_circleSolved)
                return;
            
            Drag = 0;

            m_pointerPositionPrevious = eventData.position;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            // Ignored while a snap is running, so only one snap coroutine moves the transform at a
            // time.
            if (Snapping) return;
            if (BlockInputGlobal)
                return;
            if (m_circleSolved)
                return;

            // The angle is measured around the transform's pivot projected to screen, between the
            // previous and the current pointer position.
            Vector2 pivotPosition = Camera.WorldToScreenPoint(m_transform.position);

            Vector2 pivotToOldPointer = m_pointerPositionPrevious - pivotPosition;
            Vector2 pivotToNewPointer = eventData.position - pivotPosition;

            var angle = Mathl.GetAngle(pivotToNewPointer, pivotToOldPointer);

            Drag += (Mathf.Sign(Direction) * angle) / Mathf.Rad2Deg;

            // Example: with DragThreshold 20 and SnappingStep 30, Drag reaching -21 starts a -30
            // degree turn and the sum restarts from 0.
            if (Mathf.Abs(Drag) > DragThreshold)
            {
                OnPlaySound.Invoke();
                StartCoroutine(SnappingCoroutine(Mathf.Sign(Drag) * SnappingStep));
                Drag = 0;
            }

            m_pointerPositionPrevious = eventData.position;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (m_circleSolved)
                return;
            
            // Clears the stored pointer and sum so the next drag starts fresh from OnBeginDrag.
            m_pointerPositionPrevious = Vector2.zero;
            Drag = 0;
        }

        IEnumerator SnappingCoroutine(float targetAngle)
        {
            Snapping = true;
            var lerp = 0f;

            var targetEuler = Vector3.zero;

            switch (RotationAxis)
            {
                case Axis.X:
                    targetEuler.x = targetAngle;
                    break;
                case Axis.Y:
                    targetEuler.y = targetAngle;
                    break;
                case Axis.Z:
                    targetEuler.z = targetAngle;
                    break;
            }
            
            // The step is composed on the right, so it is applied in local space on top of
            // whatever rotation the transform has now.
            var targetRotation = m_transform.localRotation * Quaternion.Euler(targetEuler);

            // Each frame lerps from the current rotation rather than a fixed start, so the motion
            // eases out. lerp reaches exactly 1 after about 1/RotationSpeed seconds, which leaves
            // the transform on target and ends the loop.
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * RotationSpeed, 0, 1);
                m_transform.localRotation = Quaternion.Lerp(m_transform.localRotation, targetRotation, lerp);
                yield return null;
            }

            // Turn fires once per finished step, before Snapping clears, so listeners see the
            // final rotation.
            if (Turn != null)
                Turn();

            Snapping = false;
        }
    }
}
