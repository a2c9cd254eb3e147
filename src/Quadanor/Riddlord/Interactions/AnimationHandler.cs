/*
 * Scrubs an animation clip to a normalized position by sampling it directly onto the Animation's
 * GameObject, raising a progress event on each sample. With FinishOnComplete set, reaching exactly
 * 1 marks it complete and triggers the target interaction once. Further scrubbing is then ignored
 * until Reset samples the clip back to its start.
 */
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Core.ConditionReaction;

namespace Quadanor.Riddlord.Interactions{
	public class AnimationHandler : MonoBehaviour {

		public Animation Animation;
		public Quadanor.Core.ConditionReaction.Interactable TargetInteraction;
		public AnimationClip Clip;
		public UnityEvent OnAnimationProgress;

		GameObject m_gameObject;
        
        public bool m_isComplete;
        public bool FinishOnComplete = true;

        GameObject GameObject{
			get{
				if(m_gameObject == null)
					m_gameObject = Animation.gameObject;
				return m_gameObject;
			}
		}

		/// <summary>
		/// Falls back to the component's own Animation and its default clip.
		/// </summary>
		void Awake () {
			if(Animation == null)
				Animation = GetComponent<Animation>();
			if(Clip == null)
				Clip = Animation.clip;
		}
		
		public virtual void SetAnimationTime (float normalizedTime) {
            if ( m_isComplete ) return;
			// Example: 0.5 on a 2-second clip samples at 1 second; inputs outside 0..1 are clamped
			// first.
			var target = Mathf.Lerp( 0, Clip.length, Mathf.Clamp(normalizedTime, 0f, 1f) );
			Clip.SampleAnimation( GameObject, target );
            if ( OnAnimationProgress != null )
                OnAnimationProgress.Invoke();
            // Compares the unclamped input, so only an exact 1 completes; 1.2 samples the end but
            // does not complete.
            if ( FinishOnComplete && normalizedTime == 1f && TargetInteraction != null ) {
                m_isComplete = true;
                TargetInteraction.Interact();
            }
		}

        public void Reset(){

            m_isComplete = false;

            if ( GameObject != null ) {
                Clip.SampleAnimation( GameObject, 0f );
            }
        }
    }
}
