/*
 * Base for saved snapshots, holding an on/off flag that defaults to true.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    #region Meta
    public class MetaBase
    {
        public bool isOn = true;
    }
    #endregion
}
