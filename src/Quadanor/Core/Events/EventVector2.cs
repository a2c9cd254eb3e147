using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Core.Events
{
    #region [CLASS] Event - Vector2

    /// <summary>
    /// Description Vector2 
    /// </summary>
    [System.Serializable]
    public class EventVector2 : UnityEvent<Vector2>
    {
    }

    #endregion [CLASS] Event - Vector2
}
