/*
 * Rotates the zodiac base in fixed steps about its local X axis, keeping Y at −30 and Z at −90.
 * Awake exposes the component through the static Instance, so the last one to wake is the one
 * used. StartRotation does nothing while a snap is running or a rune is being dragged. Otherwise
 * it shifts SnapAngle by one SnappingStep, tells the runes about the turn through
 * CircularRotationSnapping.Turn and animates to the new angle. ZodiacPuzzleController.CheckAngels
 * runs when the animation ends. ResetRotation sets SnapAngle to 90 and eases the base back there
 * after a delay.
 */
using System.Collections;
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    public class ZodiacBaseRotation : MonoBehaviour
    {
        public static ZodiacBaseRotation Instance = null;
        public float RotationSpeed = 1f;
        public float SnappingStep = 30f;
        public float Drag;
        public float DragThreshold = 20f;
        public float SnapAngle;
        public float LastAngle;
        public bool Snapping;
        public AnimationCurve SnappingCurve;
        private Transform m_transform;
        public bool DragRune;

        void Awake()
        {
            Instance = this;
            m_transform = GetComponent<Transform>();
            
            // SnapAngle starts from the X euler angle the base was placed at.
            SnapAngle = m_transform.localEulerAngles.x;
        }

        IEnumerator SnappingCoroutine(float targetAngle)
        {
            Snapping = true;
            float lerp = 0f;
            float startAngle = LastAngle;

            // The clamp makes lerp reach exactly 1, so the loop ends; at RotationSpeed 1 this
            // takes about one second.
            while (lerp != 1f)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * RotationSpeed, 0f, 1f);
                // Plain Lerp moves linearly between the two numbers; going from 0 to 30, the base
                // passes 15 halfway.
                float shiftX = Mathf.Lerp(startAngle, targetAngle, lerp);
                m_transform.localEulerAngles = new Vector3(shiftX, -30f, -90f);
                yield return null;
            }

            Snapping = false;
            Core.Singleton<ZodiacPuzzleController>.Instance.CheckAngels();
        }

        public void ResetRotation(float delay)
        {
            SnapAngle = 90;
            StartCoroutine(ResetRotationCoroutine(delay));
        }
    
        IEnumerator ResetRotationCoroutine(float delay)
        {
        
            yield return new WaitForSeconds(delay);
        
            float duration = 1f;
            float time = 0;
        
            float targetX = 90f;
            float lerp = 0f;
        
            SnapAngle = targetX;
            while(time < duration)
            {
            
                time += Time.deltaTime;
                lerp = Mathf.Clamp(time / duration, 0f, 1f);
                Vector3 endValue = m_transform.localEulerAngles;
                // Each frame eases from the current angle with a growing t, taking the shorter way
                // round, and lands exactly on 90 once time reaches duration.
                endValue.x = Mathf.LerpAngle(endValue.x, targetX, lerp);
            
                m_transform.localEulerAngles = new Vector3(endValue.x, -30, -90);
                yield return null;
            }
        }

        public void StartRotation(int direction)
        {
            if (Snapping)
            {
                return;
            }

            if (DragRune)
            {
                return;
            }

            // The angle wraps at the ends. At 0 going back, the base counts as 360 and steps to
            // 330; at 360 going forward, it restarts at 0 and steps to 30. With the default step,
            // SnapAngle stays within 0 to 360.
            if (SnapAngle == 0 && direction < 0)
            {
                SnapAngle = 360;
            }
        
            if (SnapAngle == 360 && direction > 0)
            {
                SnapAngle = 0;
            }
        
            LastAngle = SnapAngle;
            // Runes receive -direction, so a step with direction 1 decrements each subscribed
            // rune's SlotIndex.
            SnapAngle = SnapAngle + direction * SnappingStep;
            // Each turn of the base, by ring, arrows or wheel, moves the slots of the runes on it.
            CircularRotationSnapping.Turn?.Invoke(-direction);
            // The animation starts from LastAngle, the angle before the step.
            StartCoroutine(SnappingCoroutine(SnapAngle));
        }
    }
}
