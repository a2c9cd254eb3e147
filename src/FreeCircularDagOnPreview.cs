/*
 * Rotates objOfRotation about its own z axis by the angle the pointer sweeps around its screen
 * position between drag events, signed by Direction and scaled by AnimationSpeed, and raises
 * EndOfDrag on release. Vector2.zero stands for no previous position, so the first event of each
 * drag takes its own position as the previous one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Core;
using Quadanor.Riddlord.Interactions;
using UnityEngine.Events;

public class FreeCircularDagOnPreview : CircularDrag
{
    public UnityEvent EndOfDrag;

    Vector2 _pointerPositionPrevious;
    public Transform objOfRotation;

    public float angle;
    public float _getangle;

    public override void OnDrag(PointerEventData eventData)
    {
        if (_pointerPositionPrevious == Vector2.zero)
        {
            _pointerPositionPrevious = eventData.position;
        }

        Vector2 rotateAroundScreenPosition = MainCamera.WorldToScreenPoint(objOfRotation.position);
        Vector2 v1 = (_pointerPositionPrevious - rotateAroundScreenPosition);
        Vector2 v2 = (eventData.position - rotateAroundScreenPosition);
        _pointerPositionPrevious = eventData.position;
        _getangle = Mathl.GetAngle(v2, v1) / Mathf.Rad2Deg;
        float signedAngle = Mathf.Sign(Direction) * _getangle;
        angle = signedAngle * AnimationSpeed;
        objOfRotation.rotation *= Quaternion.Euler(new Vector3(0, 0, angle));
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        _pointerPositionPrevious = Vector2.zero;
        if(EndOfDrag != null) EndOfDrag.Invoke();
    }
}
