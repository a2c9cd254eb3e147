/*
 * Rotates a door about its local Y axis while the pointer drags it, clamped between MinRotation
 * and MaxRotation, and pushes the paired NearestDoor along when this door passes it. The
 * BaseEventData overloads take the arguments EventTrigger callbacks pass, cast them to
 * PointerEventData and forward them. Only that OnDrag overload fires PlaySoundSlide, once per
 * drag. Ending a drag fires StopSoundSlide and rearms the sound.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class CacheDoorBehaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum DoorSide
        {
            Left, Right
        }

        public Transform Transform;
        public CacheDoorBehaviour NearestDoor;
        public float MinRotation;
        public float MaxRotation;
        public float Speed = 1f;
        public DoorSide Side;

        public UnityEvent PlaySoundSlide;
        public UnityEvent StopSoundSlide;

        private bool m_PlaySound;

        private void Awake()
        {
            Transform = transform;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            
        }

        public void OnDrag(BaseEventData eventData)
        {
            if (PlaySoundSlide != null && !m_PlaySound)
            {
                m_PlaySound = true;
                PlaySoundSlide.Invoke();
            }

            OnDrag((PointerEventData)eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {   
            // Y moves against horizontal pointer motion, scaled by Speed and frame time. With
            // delta.x 10, Speed 1 and 0.02 s per frame, Y drops by 0.2 degrees. localEulerAngles.y
            // reads back in the 0 to 360 range, so the clamp works on that range.
            SetRotation(new Vector3(Transform.localEulerAngles.x, Mathf.Clamp(Transform.localEulerAngles.y - eventData.delta.x*Speed*Time.deltaTime, MinRotation, MaxRotation), Transform.localEulerAngles.z));

            // The left door pushes the neighbour when its angle drops below it, and the right door
            // when its angle rises above it. The neighbour then copies all three of this door's
            // euler angles. NearestDoor must be assigned.
            switch (Side)
            {
                case DoorSide.Left:
                    if (Transform.localEulerAngles.y < NearestDoor.Transform.localEulerAngles.y)
                    {
                        NearestDoor.Transform.localEulerAngles = Transform.localEulerAngles;
                    }
                    break;

                case DoorSide.Right:
                    if (Transform.localEulerAngles.y > NearestDoor.Transform.localEulerAngles.y)
                    {
                        NearestDoor.Transform.localEulerAngles = Transform.localEulerAngles;
                    }
                    break;
            }
        }

        public void SetRotation(Vector3 localEulerAngles)
        {
            Transform.localEulerAngles = localEulerAngles;
        }

        public void EndDrag(BaseEventData eventData)
        {
            OnEndDrag((PointerEventData)eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Debug.Log("End Drag");
            // Rearms the slide sound for the next drag.
            m_PlaySound = false;

            if (StopSoundSlide != null)
            {
                StopSoundSlide.Invoke();
            }
        }
    }
}
