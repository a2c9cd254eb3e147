using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// Turns off dragging in the preview item controller while this object is enabled and turns it
    /// back on when the object is disabled, logging each change.
    /// </summary>
    public class CrossUnsolvedItemBlocker : MonoBehaviour
    {
        private void OnEnable()
        {
            Debug.Log("CrossUnsolvedItemBlocker OnEnable");
            PreviewItemController.Instance.SetDragState(false);
        }

        private void OnDisable()
        {
            Debug.Log("CrossUnsolvedItemBlocker OnDisable");
            PreviewItemController.Instance.SetDragState(true);
        }
    }
}
