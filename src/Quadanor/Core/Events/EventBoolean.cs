using UnityEngine.Events;

namespace Quadanor.Core.Events
{
    #region [CLASS] Event - Boolean

    /// <summary>
    /// Description Boolean 
    /// </summary>
    [System.Serializable]
    public class EventBoolean : UnityEvent<bool>
    {
    }

    #endregion [CLASS] Event - Boolean
}
