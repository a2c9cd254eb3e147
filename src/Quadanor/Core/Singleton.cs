using UnityEngine;

namespace Quadanor.Core
{
    /// <summary>
    /// MonoBehaviour base for scene-wide managers. Instance is the live object: set in Awake, else
    /// looked up among loaded objects for subclasses that override Awake without calling the base.
    /// Null when none exists; it is never created on demand.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T m_instance;

        public static T Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = FindObjectOfType<T>();
                return m_instance;
            }
        }

        protected virtual void Awake()
        {
            m_instance = this as T;
        }
    }
}
