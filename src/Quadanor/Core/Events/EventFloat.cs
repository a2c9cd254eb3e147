using UnityEngine.Events;

namespace Quadanor.Core.Events
{
    #region [CLASS] Event - Float

    /// <summary>
    /// Description Float 
    /// </summary>
    [System.Serializable]
    public class EventFloat : UnityEvent<float>
    {
    }

    #endregion [CLASS] Event - Float
}
