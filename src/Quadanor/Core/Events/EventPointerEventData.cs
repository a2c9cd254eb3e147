using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Core.Events
{
    #region [CLASS] Event - PointerEventData

    /// <summary>
    /// PointerEventData 
    /// </summary>
    [System.Serializable]
    public class EventPointerEventData : UnityEvent<PointerEventData>
    {
    }

    #endregion [CLASS] Event - PointerEventData
}
