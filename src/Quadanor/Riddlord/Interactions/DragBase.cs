/*
 * Shared base for drags that drive an AnimationHandler through AnimationTime in 0..1. Subclasses
 * call Start, then OnDragBegun, OnDragged and OnDragEnded around their own drag handling. With
 * inertia enabled, release turns the last drag step into a velocity. Update then keeps moving
 * AnimationTime toward 0 or 1 with SmoothDamp. Update also fires sound events, either over a
 * SoundFrom..SoundTo window or while motion continues.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;
using UnityEngine.Events;
namespace Quadanor.Riddlord.Interactions{
	using Camera = UnityEngine.Camera;
	public class DragBase : MonoBehaviour {

        public CameraType UseCamera;
        public Camera MainCamera;
        public float AnimationTime;
        public float AnimationTimePrevious;
        public float InertiaVelocity;
        public float VelocityScale = 1;
        public float InertiaDirection = 1;
        public float AnimationSpeed = 1;
        public bool EnableInertia;
        public bool ApplyInertia;
        public float SmoothTime = 0.3f;
        public AnimationHandler AnimationHandler;

        public float SoundFrom, SoundTo;

        public UnityEvent OnPlaySound;
        public UnityEvent OnStopSound;

        public bool isPlayed;
        public bool drag;
		
        /// <summary>
        /// Not virtual, so a subclass with its own Start must call base.Start, or the camera and
        /// handler stay unset.
        /// </summary>
        protected void Start() {
            if ( AnimationHandler == null ) {
                AnimationHandler = GetComponent<AnimationHandler>();
            }
            if ( MainCamera == null ) {
                // Finds the camera by GameObject name; values other than Scene and UI leave
                // MainCamera null.
                switch ( UseCamera ) {
                    case CameraType.Scene:
                        MainCamera = GameObject.Find( "CameraMain" ).GetComponent<Camera>();
                        break;
                    case CameraType.UI:
                        MainCamera = GameObject.Find( "CameraUI" ).GetComponent<Camera>();
                        break;
                }
            }
        }

        protected void OnDragBegun() {
            if ( EnableInertia ) {
                // Stops inertia so the pointer takes control again.
                ApplyInertia = false;
            }
        }

        protected void OnDragged(){
            drag = true;
        }

        protected void OnDragEnded() {
            if ( EnableInertia ) {
                ApplyInertia = true;
                // Example: a last step from 0.40 to 0.45 with VelocityScale 2 gives 0.1. A
                // positive velocity heads toward 1; any other heads toward 0.
                InertiaVelocity = (AnimationTime - AnimationTimePrevious) * VelocityScale;
            }
        }

        void Update() {
            if ( ApplyInertia ) {
                // SmoothDamp updates InertiaVelocity by ref, and the max speed is its current
                // magnitude, so the motion never speeds up past the release speed.
                AnimationTime = Mathf.SmoothDamp( AnimationTime, InertiaVelocity > 0 ? 1 : 0, ref InertiaVelocity, SmoothTime, Mathf.Abs( InertiaVelocity ), Time.deltaTime );
                AnimationTime = Mathf.Clamp( AnimationTime, 0f, 1f );
                AnimationHandler.SetAnimationTime( AnimationTime );
            }
            // Runs before the drag flag is cleared below, so the sound check sees drags made since
            // the last frame.
            Sound();

            // Clears drag only while the handler is unfinished and progress is above 0.1;
            // otherwise the flag stays set.
            if(AnimationHandler != null 
                && !AnimationHandler.m_isComplete 
                && AnimationTime > 0.1 
                && ( drag || Mathf.Abs(InertiaVelocity) > 0.01 )){
                   drag = false;
            }else
            {
            }

        }

        void Sound(){
            // A SoundFrom above 0.1 selects window mode: play once on entering the window. Above
            // SoundTo, stop fires every frame and play is rearmed.
            if(SoundFrom > 0.1){
                if(AnimationTime > SoundFrom && AnimationTime < SoundTo){
                    if(!isPlayed){
                        OnPlaySound.Invoke();
                        isPlayed = true;
                    }
                }else if(AnimationTime > SoundTo){
                    isPlayed = false;
                    OnStopSound.Invoke();
                }
            }else{
                if(AnimationHandler != null 
                && !AnimationHandler.m_isComplete 
                && AnimationTime > 0.1){
                    // Motion mode invokes play or stop every frame, depending on whether a drag
                    // occurred or inertia speed exceeds 0.01.
                    if(drag || Mathf.Abs(InertiaVelocity) > 0.01){
                        if(OnPlaySound != null)
                            OnPlaySound.Invoke();
                    }else{
                        if(OnStopSound != null)
                            OnStopSound.Invoke();
                    }
                }
            }
        }
    }
}
