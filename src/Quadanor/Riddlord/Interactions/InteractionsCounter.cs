/*
 * Counts calls to Interact. On the call that reaches TargetInteractionsCount, it invokes
 * OnComplete and removes this component, leaving the GameObject in place.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class InteractionsCounter : MonoBehaviour
        {
            public UnityEvent OnComplete;

            [SerializeField]
            private int Interactions;

            public int TargetInteractionsCount = 1;

            public void Interact()
            {
                Interactions++;
                // Example: with a target of 3 the third call completes; with a target of 1 or less
                // the first call does.
                if (Interactions >= TargetInteractionsCount)
                {
                    if (OnComplete != null)
                        OnComplete.Invoke();
                    
                    Destroy(this);
                }
            }
        }
}
