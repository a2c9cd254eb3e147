/*
 * Sets one circle of the paper lock to a random angle and checks after each turn whether it is
 * back at its original orientation. It relies on a CardBoxCircularRotation on the same object,
 * whose Turn event it subscribes to. It reports to PaperLockPuzzleController, which decides when
 * every circle is solved.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class PaperLockCircle : MonoBehaviour
    {
        public bool CircleSolved
        {
            get
            {
                return m_circleSolved;
            }
        }

        private Vector3 m_correctRotation;
        private Vector3 m_currentRotation;
        private bool m_circleSolved;
        private CardBoxCircularRotation m_rotationHandler;
        private Vector3 m_shiftOnXAxis = new Vector3(-90,0,0);

        private void Awake()
        {
            m_rotationHandler = GetComponent<CardBoxCircularRotation>();
        }

        private void Start()
        {
            RandomizeStartingAngle();

            m_rotationHandler.Turn += CheckForCorrectAngle;
        }

        private void RandomizeStartingAngle()
        {
            // The orientation before randomizing is the solved one.
            m_correctRotation = transform.up;

            // Rounds to a multiple of ten, but a last digit above 5 rounds down and 5 or less
            // rounds up. So 127 becomes 120, while 123 and 120 both become 130, giving 50 to 300.
            int angleInDegrees = Random.Range(50, 300);
            angleInDegrees = angleInDegrees % 10 > 5 ? angleInDegrees - (angleInDegrees % 10) : angleInDegrees + (10 - angleInDegrees % 10);
            
            Vector3 angle = Vector3.forward * angleInDegrees + m_shiftOnXAxis;
            Quaternion quaternion = Quaternion.Euler(angle);
            
            transform.localRotation = quaternion;
            m_currentRotation = transform.up;
        }

        private void CheckForCorrectAngle()
        {
            m_currentRotation = transform.up;

            // Unity's Vector3 equality is approximate, so small floating error after snapping
            // still counts as a match.
            if (m_correctRotation == m_currentRotation)
            {
                Debug.Log("Yes, developer - you are right!");

                m_circleSolved = true;

                if (PaperLockPuzzleController.Instance.CheckForCirclesSolved())
                {
                    // Clears the handler's drag state before disabling it once the whole puzzle is
                    // solved.
                    PointerEventData eventData = null;
                    m_rotationHandler.OnEndDrag(eventData);
                    
                    m_rotationHandler.enabled = false;
                }
            }

            else
            {
                m_circleSolved = false;
                PaperLockPuzzleController.Instance.CheckForCirclesSolved();
            }
        }
    }
}
