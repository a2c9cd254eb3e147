/*
 * Turns one ring of a rotary puzzle in fixed angular steps in response to horizontal pointer
 * drags. Awake caches the transform and derives Step from Positions, and Start then sets the ring
 * to a random nonzero position. Drag deltas accumulate until they pass DragThreshold, which
 * requests a single step. While that step animates, IsInTransition blocks further steps. When the
 * animation ends, OnPositionChanged fires so a listener can read CurrentPosition.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    public class OctogramLegElement : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Each value is the signed step added to CurrentPosition and multiplied by Step to get the
        /// target angle.
        /// </summary>
        private enum Direction
        {
            Left = 1,
            Right = -1
        }

        public class ElementPositionChanged : UnityEvent { }

        [SerializeField] private int m_currentPosition;
        public int CurrentPosition 
        { 
            get
            {
                return m_currentPosition;
            }
            set
            {
                // Every write, including the += in the rotation coroutine, goes through Mathl.Mod
                // with Positions before it is stored.
                m_currentPosition = Mathl.Mod(value, Positions);
            }
        }

        public int Positions = 8;
        public float Step;

        public ElementPositionChanged OnPositionChanged = new ElementPositionChanged();

        public bool IsInTransition;

        public float RotationSpeed = 5;
        public float DragDistance;
        public float DragThreshold = 10;

        public UnityEvent OnPlaySound;

        private Transform m_transform;
        private void Awake()
        {
            m_transform = GetComponent<Transform>();
            // With the default 8 positions, Step is 45 degrees. Positions must be set before Awake
            // for Step to match it.
            Step = 360f / Positions;
        }

        private void Start()
        {
            SetRandomPosition();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Only the horizontal component counts, and the sum keeps growing across frames until
            // it crosses the threshold.
            DragDistance += eventData.delta.x;

            // With threshold 10, deltas of 4, 4 and 3 give one step on the third frame, after
            // which the sum restarts at zero. A positive sum maps to Right, whose value is -1.
            if(Mathf.Abs(DragDistance) > DragThreshold)
            {
                if(DragDistance > 0)
                {
                    Rotate(Direction.Right);
                }
                else
                {
                    Rotate(Direction.Left);
                }

                // The reset happens even when Rotate ignored the request because a step was still
                // animating.
                DragDistance= 0;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }

        private void SetRandomPosition()
        {
            // Upper bound is exclusive, giving 1 to Positions - 1, so a segment never starts solved.
            CurrentPosition = Random.Range(1, Positions);
            // The start angle is applied instantly, with no coroutine, sound or event.
            Vector3 rotation = m_transform.localEulerAngles;
            rotation.y = CurrentPosition * Step;
            m_transform.localEulerAngles = rotation;
        }

        private void Rotate(Direction direction)
        {
            if (IsInTransition)
            {
                return;
            }

            OnPlaySound.Invoke();

            StartCoroutine(RotationCoroutine(direction));
        }

        private IEnumerator RotationCoroutine(Direction direction)
        {
            IsInTransition= true;
            // The logical position changes before the visual rotation, so during a transition
            // CurrentPosition is already one step ahead of the angle on screen.
            CurrentPosition += (int)direction;
            float startingAngle = m_transform.localEulerAngles.y;
            // From 90 degrees with Step 45 and Left, the target is 135. LerpAngle blends along the
            // shortest arc between the two angles.
            float targetAngle = startingAngle + Step * (int)direction;
            float lerp = 0;


            while (lerp != 1)
            {
                // The clamp makes lerp reach exactly 1, which ends the loop. At RotationSpeed 5 a
                // step lasts about 0.2 seconds.
                lerp = Mathf.Clamp(lerp + Time.deltaTime * RotationSpeed, 0, 1);
                Vector3 angles = m_transform.localEulerAngles;
                angles.y = Mathf.LerpAngle(startingAngle, targetAngle, lerp);
                m_transform.localEulerAngles = angles;

                yield return null;
            }

            if(OnPositionChanged is not null)
            {
                OnPositionChanged.Invoke();
            }
            IsInTransition = false;

        }

    }
}
