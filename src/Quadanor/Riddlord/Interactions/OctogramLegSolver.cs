/*
 * Watches a set of rotating ring elements and fires OnSolved when every one of them is at position
 * zero after a rotation finishes. Awake subscribes to each element's OnPositionChanged and
 * disables PlatesCollider until EnablePlatesCollider is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class OctogramLegSolver : MonoBehaviour
    {
        public UnityEvent OnSolved;
        public Animation Animation;
        public List<OctogramLegElement> Elements;
        public Collider PlatesCollider;

        private void Awake()
        {
            PlatesCollider.enabled = false;
            foreach(OctogramLegElement element in Elements)
            {
                element.OnPositionChanged.AddListener(OnElementPositionChanged);
            }
        }

        private void OnElementPositionChanged()
        {
            foreach (OctogramLegElement element in Elements)
            {
                // Any ring that is not at zero ends the check without effect.
                if (element.CurrentPosition != 0)
                {
                    return;
                }
            }

            if(OnSolved is not null)
            {
                OnSolved.Invoke();
            }
            foreach (OctogramLegElement element in Elements)
            {
                // Only the components are destroyed, first the elements and then this solver, so
                // the rings stop responding and no later check can fire OnSolved again. The
                // GameObjects remain.
                Destroy(element);
            }
            Destroy(this);
        }

        private void DisableLegsColliders()
        {
            foreach (OctogramLegElement element in Elements)
            {
                element.GetComponent<Collider>().enabled = false;
            }
        }

        public void EnablePlatesCollider()
        {
            PlatesCollider.enabled= true;
        }
    }
}
