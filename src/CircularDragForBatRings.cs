/*
 * Spins this object about its z axis while it is dragged, by the angle the pointer sweeps around
 * the object's screen position between two drag events, times the sign of Direction and
 * AnimationSpeed. Start records the starting z angle and looks up the CameraUI camera when none is
 * set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Core;
using Quadanor.Riddlord.Interactions;

public class CircularDragForBatRings : CircularDrag
{
    Transform circle;
    public float startangle;
    public float endAngle;
    Transform batGem;
    Vector2 _pointerPositionPrevious;
    float _getangle;
    public float angle;

    void Start()
    {
        circle = GetComponent<Transform>();
        startangle = circle.rotation.eulerAngles.z;
        if (MainCamera == null)
        {
            MainCamera = GameObject.Find("CameraUI").GetComponent<Camera>();
        }
    }


    public override void OnDrag(PointerEventData eventData)
    {
        // Vector2.zero means there is no earlier position, so the first event of a drag uses its
        // own position as the previous one; OnEndDrag sets it back to zero.
        if (_pointerPositionPrevious == Vector2.zero)
        {
            _pointerPositionPrevious = eventData.position;
        }

        Vector2 rotateAroundScreenPosition = MainCamera.WorldToScreenPoint(circle.position);
        Vector2 v1 = (_pointerPositionPrevious - rotateAroundScreenPosition);
        Vector2 v2 = (eventData.position - rotateAroundScreenPosition);
        _pointerPositionPrevious = eventData.position;
        _getangle = Mathl.GetAngle(v2, v1) / Mathf.Rad2Deg;
        float signedAngle = Mathf.Sign(Direction) * _getangle;
        angle = signedAngle * AnimationSpeed;
        circle.rotation *= Quaternion.Euler(new Vector3(0, 0, angle));


    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        _pointerPositionPrevious = Vector2.zero;
        base.OnEndDrag(eventData);
    }

}
