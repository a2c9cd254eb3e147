/*
 * Listens to every assigned lock's position-change event. Whenever one fires and all non-null
 * locks report the correct position, it sets Solved and raises OnSolved.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Quadanor.Core;
namespace Quadanor.Riddlord.Interactions{
    public class FlaskBehaviour : Singleton<FlaskBehaviour>{
        public UnityEvent OnSolved;
        public List<FlaskLockBehaviour> Locks;
        public bool Solved;

        protected override void Awake() {
            foreach ( var @lock in Locks ) {
                if ( @lock != null ) @lock.OnChangedPosition.AddListener( OnFlashChangedPosition );
            }
        }

        void OnFlashChangedPosition() {
            foreach ( var @lock in Locks ) {
                // Null entries are skipped and do not block solving; OnSolved fires again on each
                // later change while all locks stay correct.
                if (@lock != null &&  !@lock.IsInCorrectPosition )
                    return;
            }
            if(OnSolved !=null){
                Solved = true;
                OnSolved.Invoke();
            }
        }
    }
}
