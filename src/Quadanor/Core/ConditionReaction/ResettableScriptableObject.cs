/*
 * ScriptableObject base whose subclasses must implement Reset to restore their state.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    public abstract class ResettableScriptableObject : ScriptableObject
    {
        public abstract void Reset();
    }
}
