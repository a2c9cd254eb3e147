/*
 * Advances a cut by CutSpeed per second each time OnAnimationProgress is called and feeds the 0 to
 * 1 fraction to the rope Animator's Cut parameter. OnComplete is invoked once, when the cut is
 * full.
 */
using Quadanor.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class KnifeCardboardCut : MonoBehaviour
    {
        public UnityEvent OnComplete;
        public bool IsComplete;
        public Animator RopeAnimator;

        public float CutProgress;
        public float CutProgressMax = 10;
        public float CutSpeed = 1;

        public void OnAnimationProgress()
        {
            if (IsComplete) return;

            // Example: with the defaults, calls made every frame fill the cut after about ten
            // seconds.
            CutProgress = Mathf.Clamp(CutProgress + CutSpeed * Time.deltaTime, 0, CutProgressMax);
            RopeAnimator.SetFloat("Cut", CutProgress / CutProgressMax);

            if (CutProgress >= CutProgressMax)
            {
                IsComplete = true;
                if (OnComplete != null)
                    OnComplete.Invoke();
            }
        }
    }
}
