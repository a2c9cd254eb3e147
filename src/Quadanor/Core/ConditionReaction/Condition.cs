/*
 * Asset for one game flag, which AllConditions matches by hash and compares by satisfied.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    public class Condition : ScriptableObject
    {
        public string description;
        public bool satisfied;

        /// <summary>
        ///     The hashed name.
        /// </summary>
        public int hash;
    }
}
