using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Core.Events
{
    #region [CLASS] Event - String

    /// <summary>
    /// Description String
    /// </summary>
    [System.Serializable]
    public class EventString : UnityEvent<string>
    {
    }

    #endregion [CLASS] Event - String
}
