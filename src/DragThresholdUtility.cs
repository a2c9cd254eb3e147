/*
 * At startup, scales the drag threshold with screen density, never below its current value.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
public class DragThresholdUtility : MonoBehaviour {
    void Start () {
        var ps = EventSystem.current.pixelDragThreshold;
        EventSystem.current.pixelDragThreshold = Mathf.Max( ps, (int)( ps * Screen.dpi / 160f ) );
    }
}
