/*
 * Turns a drag around this object's on-screen position into animation progress. Each step takes
 * Mathl.GetAngle of the pointer's previous and current offsets from the object and scales it by
 * frame time and AnimationSpeed. The result is added to AnimationTime, clamped to 0..1.
 * Direction's sign flips which way of turning advances.
 */
using Quadanor.Core;
using UnityEngine;
using UnityEngine.EventSystems;
namespace Quadanor.Riddlord.Interactions{
    public class CircularDrag : DragBase, IBeginDragHandler, IDragHandler, IEndDragHandler{
		[Range(-1, 1)]
		public int Direction = 1;
		private Transform m_transform;
		private Vector2 pointerPositionPrevious;

		private void Awake(){
			m_transform = GetComponent<Transform>();
		}

		// Use this for initialization
		private void Start(){
            // DragBase.Start resolves MainCamera and AnimationHandler, which OnDrag needs.
            base.Start();
		}

		public void OnBeginDrag( PointerEventData eventData ){
			pointerPositionPrevious = eventData.position;
            OnDragBegun();
        }

		public virtual void OnDrag( PointerEventData eventData ){
            // Recorded before the update so that DragBase can derive release velocity from the
            // last step.
            AnimationTimePrevious = AnimationTime;
            var objectPosition = (Vector2)MainCamera.WorldToScreenPoint( m_transform.position );
			var pointerPositionPrevious = this.pointerPositionPrevious - objectPosition;
			var pointerPositionCurrent = eventData.position - objectPosition;
			var angle = Mathf.Sign(Direction) * Mathl.GetAngle( pointerPositionCurrent, pointerPositionPrevious );
			// At 0, a backward turn returns early; at 1, a forward turn does. The previous pointer
			// position is then kept.
			if( (AnimationTime == 0 && angle < 0 ) | (AnimationTime == 1 && angle > 0) )
				return;
			AnimationTime = Mathf.Clamp( AnimationTime + angle * Time.deltaTime * AnimationSpeed, 0f, 1f );
			this.pointerPositionPrevious = eventData.position;
			AnimationHandler.SetAnimationTime( AnimationTime );
            OnDragged();
		}

		public virtual void OnEndDrag( PointerEventData eventData ){
			pointerPositionPrevious = Vector2.zero;
            OnDragEnded();
		}
	}
}
