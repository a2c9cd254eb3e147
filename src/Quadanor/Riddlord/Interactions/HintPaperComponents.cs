/*
 * Holds the paper, pattern and pin child objects of a hint paper and mirrors each one's active
 * state in a serialized flag. Each property setter activates or deactivates its object only when
 * the value changes and the object is assigned. Awake first syncs every flag to whether its object
 * is actually active. SetPatternState is virtual and Awake goes through it, so an override also
 * runs during start-up.
 */
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    public class HintPaperComponents : MonoBehaviour
    {
        public GameObject PaperGameObject;
        public GameObject PatternGameObject;
        public GameObject PinsGameObject;

        /// <summary>
        /// Serialized so the inspector value persists. The setter compares against this field, so
        /// it must match the object's real state for a change to take effect, which Awake ensures.
        /// </summary>
        [SerializeField]
        private bool _isPaperActive;
        public bool IsPaperActive
        {
            get
            {
                return _isPaperActive;
            }
            set
            {
                if (value != _isPaperActive)
                {
                    // With no object assigned the flag stays unchanged, so the getter keeps
                    // reporting the old value.
                    if (PaperGameObject == null)
                    {
                        return;
                    }

                    PaperGameObject.SetActive(value);
                    _isPaperActive = value;
                }
            }
        }

        [SerializeField]
        private bool _isPatternActive;
        public bool IsPatternActive
        {
            get
            {
                return _isPatternActive;
            }
            set
            {
                if (value != _isPatternActive)
                {
                    if (PatternGameObject == null)
                    {
                        return;
                    }

                    PatternGameObject.SetActive(value);
                    _isPatternActive = value;
                }
            }
        }

        [SerializeField]
        private bool _isPinsActive;
        public bool IsPinsActive
        {
            get
            {
                return _isPinsActive;
            }
            set
            {
                if (value != _isPinsActive)
                {
                    if (PinsGameObject == null)
                    {
                        return;
                    }

                    PinsGameObject.SetActive(value);
                    _isPinsActive = value;
                }
            }
        }

        /// <summary>
        /// A plain field read by HintPaperBehaviour's glow logic; setting it activates nothing
        /// here.
        /// </summary>
        public bool Illumination;

        private Transform m_Transform;
        public Transform Transform
        {
            get
            {
                // Cached on first access so GetComponent runs only once.
                if (m_Transform == null)
                {
                    m_Transform = GetComponent<Transform>();
                }
                return m_Transform;
            }
        }

        protected virtual void Awake()
        {
            // Example: if the serialized pattern flag is true but the pattern object starts
            // inactive, this calls SetPatternState(false). The values differ, so the flag becomes
            // false.
            if (PatternGameObject != null)
            {
                SetPatternState(PatternGameObject.activeInHierarchy);
            }

            if (PaperGameObject != null)
            {
                SetPaperState(PaperGameObject.activeInHierarchy);
            }

            if (PinsGameObject != null)
            {
                SetPinsState(PinsGameObject.activeInHierarchy);
            }
        }


        public virtual void SetPatternState(bool state)
        {
            IsPatternActive = state;
        }

        public void SetPaperState(bool state)
        {
            IsPaperActive = state;
        }


        public void SetPinsState(bool state)
        {
            IsPinsActive = state;
        }
    }
}
