using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Core.Events
{
    #region [CLASS] Event - GameObject

    /// <summary>
    /// Description GameObject
    /// </summary>
    [System.Serializable]
    public class EventGameObject : UnityEvent<GameObject>
    {
    }

    #endregion [CLASS] Event - GameObject
}
