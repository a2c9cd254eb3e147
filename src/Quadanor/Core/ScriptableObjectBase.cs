using UnityEngine;
using System.IO;

namespace Quadanor.Core
{
    /// <summary>
    /// Abstraction for a common ScriptableObject that uses a singleton pattern.  Searches for a resource with the name of the class it is included in the "resources/" and loads it
    /// </summary>
    public class ScriptableObjectBase<T> : ScriptableObject where T : ScriptableObject
    {
        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    // Resources.Load takes paths without an extension, so it is stripped. A failed
                    // load stays null and is retried on the next access.
                    string path = Path.ChangeExtension(Tools.Path.PathByType(typeof(T), string.Empty), null);
                    m_Instance = Resources.Load<T>(path);
                    
                }

                return m_Instance;
            }
        }

        private static T m_Instance;
    }
}
