/*
 * Rotating dial for a lock. It starts at a random one of RotationSteps evenly spaced angles about
 * local Z and turns one step for each drag that passes DragThreshold. OnDrag works out the turn
 * direction from how the drag lines up with ParallelCheck's axes on screen, updates SnapAngle and
 * starts SnappingCoroutine. The coroutine animates the turn, then calls CheckPosition and
 * OnChangedPosition. IsInCorrectPosition is true when SnapAngle matches CorrectAngle modulo 360.
 */
using System.Collections;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class FlaskLockBehaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public UnityEvent OnChangedPosition;
        public float RotationSteps = 10;
        public float Position;
        public float DragThreshold = 5;
        public Vector2 Drag = Vector2.zero;
        public float SnapAngle;
        public bool Snapping;
        public float RotationSpeed = 1f;
        public float SnappingStep;
        public float CorrectAngle;
        public AnimationCurve SnappingCurve;
        public bool IsInCorrectPosition;

        public Transform ParallelCheck;
        public Camera InvCamera;
        public bool flippedY;
        public Vector3 up;
        public Vector3 right;

        private Transform m_transform;

        private void Awake()
        {
            m_transform = GetComponent<Transform>();

            Position = 0;
            CorrectAngle = 0;

            SnapAngle = CorrectAngle;
            // Float division: with RotationSteps 10, each step is 36 degrees.
            SnappingStep = (360 / RotationSteps);

            Randomize();

            CheckPosition();
        }

        private void Start()
        {
            // Looked up in Start, so InvCamera is only ready for OnDrag after Start has run.
            InvCamera = GameObject.Find("CameraUI").GetComponent<Camera>();
        }

        private void Randomize()
        {
            // Integer Random.Range excludes its maximum, so Position is 0 to RotationSteps - 1.
            Position = Random.Range(0, (int)RotationSteps);

            // Example: CorrectAngle 0, step 36 and Position 3 give 468, which is 108 modulo 360
            // and so not correct. Only Position 0, giving 360, starts on the correct angle.
            SnapAngle = 360 - CorrectAngle + SnappingStep * Position;

            m_transform.localEulerAngles = new Vector3(0, 0, SnapAngle);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The non-short-circuit | reads FlaskBehaviour's singleton instance even while
            // snapping.
            if (Snapping | Singleton<FlaskBehaviour>.Instance.Solved) return;

            Drag += eventData.delta;

            if (Mathf.Abs(Drag.magnitude) > DragThreshold)
            {
                // When ParallelCheck is upside down its screen axes point the other way, so the
                // direction is inverted below.
                flippedY = ParallelCheck.up.y < 0;

                Vector2 screenOrigin = InvCamera.WorldToScreenPoint(ParallelCheck.position);
                Vector2 screenRight = InvCamera.WorldToScreenPoint(ParallelCheck.position + ParallelCheck.right);
                Vector2 screenUp = InvCamera.WorldToScreenPoint(ParallelCheck.position + ParallelCheck.up);
                Vector2 screenForward = InvCamera.WorldToScreenPoint(ParallelCheck.position + ParallelCheck.forward);

                // Only the latest delta's direction is compared with ParallelCheck's right, up and
                // forward axes projected to screen. If it lines up best with up, the sign of the
                // vertical drag decides the turn; otherwise the horizontal sign does.
                Vector2 dir = eventData.delta.normalized;
                Vector3 vsum = new Vector3(Vector2.Dot(dir, (screenRight - screenOrigin).normalized), Vector2.Dot(dir, (screenUp - screenOrigin).normalized), Vector2.Dot(dir, (screenForward - screenOrigin).normalized));
                Vector3 axis = new Vector3(Mathf.Abs(vsum.x), Mathf.Abs(vsum.y), Mathf.Abs(vsum.z));
                float direction = 1;

                if (axis.y > axis.x && axis.y > axis.z)
                    direction = -Mathf.Sign(Drag.y);
                else
                    direction = -Mathf.Sign(Drag.x);
                
                if (flippedY) direction *= -1;
                // Example: a mostly horizontal drag with Drag.x positive and no flip gives
                // direction -1, so SnapAngle grows by one step.
                SnapAngle = SnapAngle - direction * SnappingStep;

                Drag = Vector2.zero;

                StopAllCoroutines();
                StartCoroutine(SnappingCoroutine(SnapAngle));
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }

        IEnumerator SnappingCoroutine(float targetEulerAngle)
        {
            Snapping = true;
            var lerp = 0f;

            // The start rotation is captured once, so SnappingCurve alone shapes the easing over
            // 1/RotationSpeed seconds. The X and Y Euler angles are kept.
            var startAngle = m_transform.localRotation;
            var targetAngle = Quaternion.Euler(m_transform.localEulerAngles.x, m_transform.localEulerAngles.y,
                targetEulerAngle);

            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * RotationSpeed, 0f, 1f);
                m_transform.localRotation = Quaternion.Lerp(startAngle, targetAngle,
                    SnappingCurve.Evaluate(lerp));
                yield return null;
            }

            Snapping = false;

            // Checked after the turn ends, so OnChangedPosition listeners see the updated
            // IsInCorrectPosition.
            CheckPosition();

            if (OnChangedPosition != null)
                OnChangedPosition.Invoke();
        }

        private void CheckPosition()
        {
            // Both angles are truncated to whole degrees before Mathl.Mod, so they are compared in
            // whole degrees.
            IsInCorrectPosition = Mathl.Mod((int)CorrectAngle, 360) ==
                                  Mathl.Mod((int)SnapAngle, 360);
        }
    }
}
