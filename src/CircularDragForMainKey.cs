/*
 * Turns a key by raw drag movement, then snaps it and tests it over up to four steps. During a
 * drag the z rotation changes by the horizontal pointer delta on steps 0 and 2 and by the vertical
 * delta on steps 1 and 3, signed by Direction and scaled by AnimationSpeed. Releasing snaps the
 * angle to a diagonal when it lies within 15 degrees of one. InstallKey then compares it with
 * RightAngle[step] and raises the right or wrong event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Riddlord.Interactions;
using UnityEngine.Events;

public class CircularDragForMainKey : CircularDrag
{
    public UnityEvent PlaceOnRightPosition;
    public UnityEvent PlaceWrongPosition;
    public UnityEvent OnExitArea;
    Vector2 _pointerPositionPrevious;
    public Transform objOfRotation;

    public float angle;
    public float ObjAngle;
    public bool CanInstall;
    public int step;
    public Collider DragCollider;
    /// <summary>
    /// Holds one target angle per step; InstallKey reads RightAngle[step], so step must stay below
    /// the array length whenever it is called.
    /// </summary>
    public float[] RightAngle = new float[] { 315, 45, 225, 135 };
    float signedAngle;

    public override void OnDrag(PointerEventData eventData)
    {
        if (DragCollider != null && !DragCollider.enabled) return;
        if (_pointerPositionPrevious == Vector2.zero)
        {
            _pointerPositionPrevious = eventData.position;
        }

        if (step == 0 || step == 2)
        {
            signedAngle = eventData.delta.x;
        }

        if (step == 1 || step == 3)
        {
            signedAngle = eventData.delta.y;
        }

        angle = Mathf.Sign(Direction) * signedAngle;
        angle = angle * AnimationSpeed;
        objOfRotation.localRotation *= Quaternion.Euler(new Vector3(0, 0, angle));
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        _pointerPositionPrevious = Vector2.zero;
        CheckAngle();
    }

    public void CheckAngle()
    {
        CanInstall = false;
        ObjAngle = objOfRotation.localRotation.eulerAngles.z;
        if (ObjAngle < 0)
        {
            ObjAngle = 360 + ObjAngle;
        }
        if (ObjAngle > 360)
        {
            ObjAngle = ObjAngle - 360;
        }
        // Each window is 30 degrees wide and open at both ends: 317 snaps to 315, while exactly
        // 300, 330 or 90 leaves CanInstall false.
        if (300 < ObjAngle && ObjAngle < 330)
        {
            objOfRotation.localRotation = Quaternion.Euler(new Vector3(0, 0, 315));
            ObjAngle = 315;
            CanInstall = true;
        }
        if (30 < ObjAngle && ObjAngle < 60)
        {
            objOfRotation.localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
            ObjAngle = 45;
            CanInstall = true;
        }
        if (120 < ObjAngle && ObjAngle < 150)
        {
            objOfRotation.localRotation = Quaternion.Euler(new Vector3(0, 0, 135));
            ObjAngle = 135;
            CanInstall = true;
        }
        if (210 < ObjAngle && ObjAngle < 240)
        {
            ObjAngle = 225;
            objOfRotation.localRotation = Quaternion.Euler(new Vector3(0, 0, 225));
            CanInstall = true;
        }
    }

    public void InstallKey()
    {
        if (CanInstall)
        {
            // CanInstall is true only after CheckAngle has assigned one of 315, 45, 135 or 225, so
            // an exact match with the table value works.
            if (ObjAngle == RightAngle[step])
            {
                if (PlaceOnRightPosition != null)
                {
                    Debug.Log("Right Position ");
                    PlaceOnRightPosition.Invoke();

                }
            }
            else
            {
                if (PlaceWrongPosition != null)
                {
                    Debug.Log("Wrong Position ");
                    PlaceWrongPosition.Invoke();
                }
            }
        }
    }

    public void NextStep()
    {
        step++;
        CanInstall = false;
        // Starting from Direction 1, this gives 1, -1, -1 and 1 for steps 0 to 3.
        if (step == 1 || step == 3)
        {
            Direction = Direction * -1;
        }
    }

    public void OnAreaMechanismExit()
    {
        if (OnExitArea != null) OnExitArea.Invoke();
    }

    public void Debagging()
    {
        Debug.Log("Ahhtung !!!!");
    }
}
