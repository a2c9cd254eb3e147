/*
 * Base class holding the enable and disable events that the collider subclass raises.
 */
using UnityEngine;
using UnityEngine.Events;
public class HintActivator : MonoBehaviour {
    public UnityEvent OnColliderEnabled;
    public UnityEvent OnColliderDisabled;
}
