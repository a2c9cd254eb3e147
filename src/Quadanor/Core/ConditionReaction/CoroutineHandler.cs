/*
 * Singleton component that hosts DelayedReaction coroutines when UseCoroutineHandler is set.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    public class CoroutineHandler : Singleton<CoroutineHandler>
    {
    }
}
