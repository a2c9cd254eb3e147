/*
 * On Awake, calls Reset on each listed ResettableScriptableObject; for AllConditions this clears
 * every satisfied flag.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    public class DataResetter : MonoBehaviour
    {
        public ResettableScriptableObject[] resettableScriptableObjects;

        void Awake()
        {
            for (int i = 0; i < resettableScriptableObjects.Length; i++)
            {
                resettableScriptableObjects[i].Reset();
            }
        }
    }
}
