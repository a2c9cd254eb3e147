/*
 * Polls a collider each frame and raises the inherited enable or disable event only when its
 * enabled state differs from the state last seen.
 */
using UnityEngine;
using UnityEngine.Events;
public class HintActivatorCollider : HintActivator {
    public Collider collider;
    private bool prevStateCollider;
    private void Start() {
        // Seeds the last-seen state, so no event fires for the state the collider starts in.
        prevStateCollider = this.collider.enabled;
    }
    void Update() {
        TrackingCollider();
    }

    //Tracking behaviour of collider
    void TrackingCollider() {
        if ( !collider ) return;
        if ( prevStateCollider != collider.enabled ) {
            prevStateCollider = collider.enabled;
            if ( collider.enabled ) {
                OnColliderEnabled.Invoke();
            }
            else {
                OnColliderDisabled.Invoke();
            }
        }
    }
}
