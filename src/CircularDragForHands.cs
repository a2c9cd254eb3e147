/*
 * Drives a two-hand clock puzzle: Start puts both hands in one of three random start poses and
 * schedules this object to be deactivated two seconds later. Dragging turns the minute hand by the
 * swept pointer angle and the hour hand by a twelfth of that, firing the play or stop sound events
 * as it goes. Releasing checks both hands' z angles, and inside the target window snaps them to
 * the solved pose, stops the mechanism animation and raises onSolved.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Core;
using Quadanor.Riddlord.Interactions;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class CircularDragForHands : CircularDrag
{
    public UnityEvent onSolved;
    Vector2 _pointerPositionPrevious;
    public Transform mHand;
    public Transform hHands;

    public float angle;
    public float _getangle;
    public float setangleM;
    public float setangleH;


    public Animation mechanizmAnimation;

    List<Vector2> m_possibleTimeVariants;

    private void Awake()
    {
        // Each entry is a start pose: x is the minute hand's z angle and y is the hour hand's,
        // both in degrees.
        m_possibleTimeVariants = new List<Vector2>{
            new Vector2(180, 45),
            new Vector2(270, 145),
            new Vector2(60, 95)
        };
    }

    void Start()
    {
        SetHandles();
    }


    public override void OnDrag(PointerEventData eventData)
    {
        if (_pointerPositionPrevious == Vector2.zero)
        {
            _pointerPositionPrevious = eventData.position;
        }

        Vector2 rotateAroundScreenPosition = MainCamera.WorldToScreenPoint(mHand.position);
        Vector2 v1 = (_pointerPositionPrevious - rotateAroundScreenPosition);
        Vector2 v2 = (eventData.position - rotateAroundScreenPosition);
        _pointerPositionPrevious = eventData.position;
        _getangle = Mathl.GetAngle(v2, v1) / Mathf.Rad2Deg;
        float signedAngle = Mathf.Sign(Direction) * _getangle;
        // Compares this event's unsigned sweep with the previous event's signed angle; above 0.01
        // the play sound event fires, otherwise the stop event fires.
        if (_getangle - angle > 0.01)
        {
            OnPlaySound.Invoke();
        }
        else
        {
            OnStopSound.Invoke();
        }
        angle = signedAngle;
        setangleM = angle * AnimationSpeed;
        // The hour hand moves one twelfth as far, as on a clock: with AnimationSpeed 1, a 30
        // degree minute step turns it 2.5 degrees.
        setangleH = (angle / 12) * AnimationSpeed;
        mHand.localRotation *= Quaternion.Euler(new Vector3(0, 0, setangleM));
        hHands.localRotation *= Quaternion.Euler(new Vector3(0, 0, setangleH));


    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        _pointerPositionPrevious = Vector2.zero;
        checkAngles();
    }

    void checkAngles()
    {
        float xMHand = mHand.localRotation.eulerAngles.z;
        float xHHand = hHands.localRotation.eulerAngles.z;
        if (xMHand < 0)
        {
            xMHand = 360 + xMHand;
        }
        if (xHHand < 0)
        {
            xHHand = 360 + xHHand;
        }

        // Solved window: the minute hand is between 50 and 75 degrees and the hour hand between
        // 315 and 345, both open at the ends; the snap below sets 65 and 335, the same pose that
        // SetSolvedStateForHandes applies.
        if (50 < xMHand && xMHand < 75 && 315 < xHHand && xHHand < 345)
        {
            mHand.localRotation = Quaternion.Euler(new Vector3(0, 90, 65));
            hHands.localRotation = Quaternion.Euler(new Vector3(0, 90, 335));
            if (mechanizmAnimation != null)
            {
                mechanizmAnimation.playAutomatically = false;
                mechanizmAnimation.Stop();
            }
            if (onSolved != null) onSolved.Invoke();



        }

    }

    void SetHandles()
    {
        int rand = UnityEngine.Random.Range(0, m_possibleTimeVariants.Count);
        Vector2 timePose = m_possibleTimeVariants[rand];
        mHand.localRotation = Quaternion.Euler(new Vector3(0, 90, timePose.x));
        hHands.localRotation = Quaternion.Euler(new Vector3(0, 90, timePose.y));
        // HideObject runs a coroutine, so the object stays active for two seconds after setup;
        // MakeVisible turns it back on later.
        HideObject();
    }

    System.Collections.IEnumerator Hide()
    {
        yield return new WaitForSeconds(2f);
        this.gameObject.SetActive(false);
    }

    public void HideObject()
    {
        StartCoroutine(Hide());
    }

    public void MakeVisible()
    {
        if (this.gameObject.activeInHierarchy) return;
        else this.gameObject.SetActive(true);
    }

    public void SetSolvedStateForHandes()
    {
        mHand.localRotation = Quaternion.Euler(new Vector3(0, 90, 65));
        hHands.localRotation = Quaternion.Euler(new Vector3(0, 90, 335));
    }
}
