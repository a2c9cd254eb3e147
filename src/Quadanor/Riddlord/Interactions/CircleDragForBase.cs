using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Core;
using UnityEngine.UI;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    /// <summary>
    /// Turns circular drags around this object into single step rotations of the zodiac base, one
    /// step each time the drag sweeps on past 20 degrees.
    /// </summary>
    public class CircleDragForBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Range(-1, 1)] public int Direction = 1;

        Camera m_mainCamera;
        Transform m_transform;
        public float SignedAngle;
        float m_angle;
        Vector2 m_pointerPositionPrevious;
        Vector2 m_v1;
        Vector2 m_v2;
        Vector2 m_rotateAroundScreenPosition;
        void Awake()
        {
            m_mainCamera = Camera.main;
            m_transform = GetComponent<Transform>();
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            m_pointerPositionPrevious = eventData.position;
        }
        public void OnDrag(PointerEventData eventData)
        {
            m_rotateAroundScreenPosition = m_mainCamera.WorldToScreenPoint(m_transform.position);
            m_v1 = (m_pointerPositionPrevious - m_rotateAroundScreenPosition);
            m_v2 = (eventData.position - m_rotateAroundScreenPosition);
            // Angle from the previous pointer vector to the current one around the object's screen
            // position; Direction flips the sense.
            SignedAngle = Mathf.Sign(Direction) * Mathl.GetAngle(m_v2, m_v1);
            m_angle += SignedAngle;
            // The previous pointer position is set at drag start and at each step, so the angle
            // grows until it passes 20 and a step fires.
            if (SignedAngle > 20)
            {
                ZodiacBaseRotation.Instance.StartRotation(1);
                m_pointerPositionPrevious = eventData.position;
                SignedAngle = 0;
                m_angle = 0;

            }
            else
            {
                if (SignedAngle < -20)
                {
                    ZodiacBaseRotation.Instance.StartRotation(-1);
                    m_pointerPositionPrevious = eventData.position;
                    SignedAngle = 0;
                    m_angle = 0;
                }
            }



        }
        public void OnEndDrag(PointerEventData eventData)
        {

        }
    }
}
