/*
 * Turns a circular drag into fixed-size snapping turns of a transform, plus a matching zodiac base
 * rotation. OnDrag adds up the angle the pointer sweeps around the transform's screen position.
 * Once the total passes DragThreshold, it plays the sound event and starts a coroutine that eases
 * the transform by SnappingStep degrees about RotationAxis in the direction of the drag. Drags are
 * ignored while that coroutine runs and while the static BlockInput is set. When the easing ends,
 * the coroutine starts a base rotation and has the zodiac puzzle controller check its angles.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class CircularRotationSnapping : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Range(-1, 1)] public int Direction = 1;
        public float RotationSpeed = 1;
        public float SnappingStep = 30;
        public float DragThreshold = 20;
        public UnityEvent OnPlaySound;
        public static bool BlockInput;
        public Camera Camera;
        public float Drag;
        public float SnapAngle;
        public bool Snapping;
        public AnimationCurve SnappingCurve;
        public Axis RotationAxis;

        Transform m_transform;

        public Transform CustomTransformToRotate;
        Vector2 pointerPositionPrevious;

        /// <summary>
        /// It is static and assigned in Awake, so with several instances the last one to wake is
        /// the one referenced.
        /// </summary>
        public static CircularRotationSnapping Instance = null;

        public delegate void TurnDelegate(int direction);
        public static TurnDelegate Turn;

        void Awake()
        {
            Instance = this;
            // When CustomTransformToRotate is set, it is rotated in place of this object; the
            // choice is made once, here.
            if (CustomTransformToRotate != null)
            {
                m_transform = CustomTransformToRotate;
            }
            else
            {
                m_transform = GetComponent<Transform>();
            }
            switch (RotationAxis)
            {
                case Axis.X:
                    this.SnapAngle = m_transform.localEulerAngles.x;
                    break;
                case Axis.Y:
                    this.SnapAngle = m_transform.localEulerAngles.y;
                    break;
                case Axis.Z:
                    this.SnapAngle = m_transform.localEulerAngles.z;
                    break;
            }


        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            this.Drag = 0;
            this.pointerPositionPrevious = eventData.position;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (Snapping)
            {
                return;
            }
            if (BlockInput)
            {
                return;
            }
            Vector2 rotateAroundScreenPosition = this.Camera.WorldToScreenPoint(m_transform.position);
            Vector2 v1 = (this.pointerPositionPrevious - rotateAroundScreenPosition);
            Vector2 v2 = (eventData.position - rotateAroundScreenPosition);
            float signedAngle = Mathl.GetAngle(v2, v1);
            // With DragThreshold 20, sweeps adding up to 12 and then 9 make Drag 21, which starts
            // one step and sets Drag back to 0.
            this.Drag += (Mathf.Sign(this.Direction) * signedAngle / Mathf.Rad2Deg);
            if (Mathf.Abs(this.Drag) > this.DragThreshold)
            {

                OnPlaySound.Invoke();

                StartCoroutine(this.SnappingCoroutine((Mathf.Sign(this.Drag) * (SnappingStep))));
                Drag = 0;
            }
            // The previous position moves forward on every event, including those that start a
            // step, so each sweep is measured from the last event.
            this.pointerPositionPrevious = eventData.position;
        }
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            this.pointerPositionPrevious = Vector2.zero;
            this.Drag = 0;
        }
        IEnumerator SnappingCoroutine(float targetAngle)
        {
            this.Snapping = true;
            float lerp = 0;
            Vector3 targetEuler = Vector3.zero;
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
            Quaternion targetRotation = m_transform.localRotation * Quaternion.Euler(targetEuler);
            while (lerp != 1)
            {
                // lerp grows by deltaTime * RotationSpeed and is clamped to exactly 1, which ends
                // the loop; with RotationSpeed 1 the ease takes about a second. The factor is
                // applied from the current rotation each frame, so the motion slows as it nears
                // the target.
                lerp = Mathf.Clamp(lerp + (Time.deltaTime * this.RotationSpeed), 0, 1);
                m_transform.localRotation = Quaternion.Lerp(m_transform.localRotation, targetRotation, lerp);
                yield return null;
            }
            // Negative steps give +1 and positive steps give -1; the base rotation then uses the
            // opposite sign of that.
            int direction = targetAngle < 0 ? 1 : -1;
            this.Snapping = false;
            if (direction < 0)
            {
                ZodiacBaseRotation.Instance.StartRotation(1);
            }
            else
            {
                ZodiacBaseRotation.Instance.StartRotation(-1);
            }
            ZodiacPuzzleController.Instance.CheckAngels();


        }
    }
}
