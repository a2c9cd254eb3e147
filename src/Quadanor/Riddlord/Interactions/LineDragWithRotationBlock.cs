using Quadanor.Core;
using Quadanor.Riddlord.Interactions;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class LineDragWithRotationBlock : LinearDrag
    {
        RuneController m_runeController;
        bool m_dragBackToBaseEnabled = true;
        bool m_dragFromBaseEnabled = true;

        private void Awake()
        {
            m_runeController = GetComponentInParent<RuneController>();
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // A rune on a non-base slot may only go back when the matching base slot is empty. A
            // rune on the base may only leave when the matching non-base slot is empty. A blocked
            // drag leaves its flag false, so OnDrag and OnEndDrag ignore the gesture.
            if (!m_runeController.IsOnBase)
            {
                int slotIndex = m_runeController.SlotIndex;
                m_dragBackToBaseEnabled = ZodiacPuzzleController.Instance.IsBaseSlotEmpty(slotIndex);
                m_dragFromBaseEnabled = true;
                if (!m_dragBackToBaseEnabled) return;
            }
            else if (m_runeController.IsOnBase)
            {
                int slotIndex = m_runeController.SlotIndex;
                m_dragFromBaseEnabled = ZodiacPuzzleController.Instance.IsNonBaseSlotEmpty(slotIndex);
                m_dragBackToBaseEnabled = true;
                if (!m_dragFromBaseEnabled) return;
            }
            // Rotation input stays blocked until AutoCompleteCoroutine finishes.
            ZodiacBaseRotation.Instance.DragRune = true;
            CircularRotationSnapping.BlockInput = true;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if(!m_dragBackToBaseEnabled || !m_dragFromBaseEnabled) return;
            if (AutoCompleteActive) return; //if autocomplete already is active then return
            if (AutoCompleteBackwards && AnimationTime < AutoCompleteThreshold) AutoCompleteCoroutineField = StartCoroutine(AutoCompleteCoroutine(0)); //if it should autocomplete to backward side
            else if (AutoCompleteForward && AnimationTime >= AutoCompleteThreshold) AutoCompleteCoroutineField = StartCoroutine(AutoCompleteCoroutine(1)); //if it should autocomplete forward side
        }

        public override IEnumerator AutoCompleteCoroutine(float target, bool allowControls = true)
        {
            AutoCompleteActive = true; //this field blocks input from your line drag component
            AllowControlsOnAutoComplete = allowControls; //if this bool setted to true then you still be able to drag slider in auto complete, else you can't
            // Relies on RoundLerp returning exactly the target near the end, otherwise this loop
            // would never exit.
            while (AnimationTime != target) //just simple autocomplete
            {
                AnimationTime = RoundLerp(Mathf.Lerp(AnimationTime, target, Time.deltaTime * AutoCompleteSpeed), target); //this line lerps slider to zero or one
                AnimationHandler.SetAnimationTime(AnimationTime); //and this line plays exactly from your animation handler that you assigned in yoour component
                yield return null;
            }
            AutoCompleteActive = false; //setting blocking input to false and allowing to use slider input after autocmplete was cmopleted
            ZodiacBaseRotation.Instance.DragRune = false;
            CircularRotationSnapping.BlockInput = false;
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if(!m_dragBackToBaseEnabled || !m_dragFromBaseEnabled) return;
            // No rune dragging while the base is snapping its rotation.
            if (ZodiacBaseRotation.Instance.Snapping) return;
            base.OnDrag(eventData);
        }

    }
}
