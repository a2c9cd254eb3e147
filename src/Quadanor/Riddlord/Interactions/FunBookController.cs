/*
 * Scrubs a book animation by dragging: movement along the on-screen line from DragFrom to DragTo
 * moves AnimationTime between 0 and 3, which AnimationHandler receives as a 0 to 1 fraction. On
 * release, a coroutine eases AnimationTime to the nearest whole number, so it rests at 0, 1, 2 or
 * 3. A new drag stops that coroutine. Sounds start when a drag begins and stop on release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class FunBookController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public AnimationHandler AnimationHandler;
        public Camera MainCamera;
        
        [Range(0, 3)] public float AnimationTime;
        public float AnimationSpeed = 1f;
        public float AutoCompleteSpeed = 5f;
        public Transform DragFrom;
        public Transform DragTo;

        public Coroutine AutoCompleteCoroutineInstance;

        public UnityEvent PlaySoundPagesTurn;
        public UnityEvent StopSoundPagesTurn;

        
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (AutoCompleteCoroutineInstance != null)
                StopCoroutine(AutoCompleteCoroutineInstance);
            PlaySoundPagesTurn?.Invoke();
            
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Only the direction of the pointer delta counts, since the dot product stays in [-1,
            // 1] and is scaled by frame time. Dragging exactly along the line at 60 fps with
            // AnimationSpeed 1 adds about 0.017 per event; dragging backward subtracts the same.
            Vector2 from = MainCamera.WorldToScreenPoint(DragFrom.position);
            Vector2 to = MainCamera.WorldToScreenPoint(DragTo.position);

            Vector2 dir = (to - from).normalized;
            Vector2 pointerDir = eventData.delta.normalized;

            float fac = Vector2.Dot(pointerDir, dir) * Time.deltaTime * AnimationSpeed;
            AnimationTime += fac;
            AnimationTime = Mathf.Clamp(AnimationTime, 0, 3);
            
            AnimationHandler.SetAnimationTime(AnimationTime / 3);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            AutoCompleteCoroutineInstance = StartCoroutine(AutoCompleteCoroutine());
            StopSoundPagesTurn?.Invoke();
        }

        public IEnumerator AutoCompleteCoroutine()
        {
            float startAnimationTime = AnimationTime;
            // The step is scaled by the starting time, so settling from 2.6 moves faster than from
            // 0.6. The loop exits only when AnimationTime equals the rounded target exactly.
            float targetAnimationTime = Mathf.Round(AnimationTime);

            while (AnimationTime != targetAnimationTime)
            {
                AnimationTime = Mathl.RoundLerp(Mathf.Lerp(AnimationTime, targetAnimationTime, Time.deltaTime * startAnimationTime * AutoCompleteSpeed), targetAnimationTime, 0.005f);
                    
                AnimationHandler.SetAnimationTime(AnimationTime / 3);
                
                yield return null;
            }

            AutoCompleteCoroutineInstance = null;
        }
    }
}
