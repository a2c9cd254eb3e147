/*
 * Singleton that reports when every PaperLockCircle in Circles is solved. It invokes CirclesSolved
 * once and then refuses further checks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class PaperLockPuzzleController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; with several controllers, the last one to wake wins.
        /// </summary>
        public static PaperLockPuzzleController Instance = null;

        public UnityEvent CirclesSolved;
        public UnityEvent HandlesSolved;

        public PaperLockCircle[] Circles;

        private bool m_canUseHandles;
        private bool m_canUseCircles = true;

        private void Awake()
        {
            Instance = this;
        }

        public bool CheckForCirclesSolved()
        {
            if (!m_canUseCircles)
                return false;
            
            int circlesSolved = 0;
            
            // Stops at the first unsolved circle, so the count reaches Circles.Length only when
            // all are solved. An empty array passes on the first call.
            foreach (PaperLockCircle circle in Circles)
            {
                if (!circle.CircleSolved)
                    break;
                    
                circlesSolved++;
            }

            if (circlesSolved == Circles.Length && CirclesSolved != null)
            {
                CirclesSolved.Invoke();
                // From here on every call returns false, so the event fires only once.
                m_canUseCircles = false;
                m_canUseHandles = true;
                Debug.Log("Can use handles");
                return true;
            }
            
            return false;
        }
    }
}
