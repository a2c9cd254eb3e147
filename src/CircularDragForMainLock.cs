/*
 * Ignores drags while DragCollider is assigned and disabled; otherwise it hands them to the base
 * CircularDrag handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Riddlord.Interactions;

public class CircularDragForMainLock : CircularDrag
{
    public Collider DragCollider;
    public override void OnDrag(PointerEventData eventData)
    {
        if (DragCollider != null && !DragCollider.enabled) return;
        base.OnDrag(eventData);
    }
}
