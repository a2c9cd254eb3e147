/*
 * Writes the object's name to the log each time this component is disabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnDisableDebugLogScript : MonoBehaviour
{
    private void OnDisable()
    {
        Debug.Log(name + "  Disable ");
    }
}
