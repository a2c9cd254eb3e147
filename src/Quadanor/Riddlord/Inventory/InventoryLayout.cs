/*
 * Holds the screen side the inventory is anchored to and broadcasts each change through
 * OnAnchorChanged, which InventoryExpander listens to.
 */
using Quadanor.Riddlord;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Inventory
{
    public class InventoryAnchorEvent : UnityEvent<InventorySide>
    {
    }

    public class InventoryLayout : MonoBehaviour
    {
        #region Public Fields

        public InventoryAnchorEvent OnAnchorChanged = new InventoryAnchorEvent();

        #endregion Public Fields

        #region Private Fields
        [SerializeField] private InventorySide m_anchor;

        #endregion Private Fields

        #region Public Properties

        public InventorySide Anchor
        {
            get => m_anchor;
            set
            {
                // NONE is rejected, and assigning the current value raises no event.
                if (value == InventorySide.NONE) return;

                if (m_anchor != value)
                {
                    m_anchor = value;
                    OnAnchorChanged.Invoke(m_anchor);
                }
            }
        }

        #endregion Public Properties

        #region Private Methods

        void Start()
        {
            // If the serialized anchor is already LEFT, this raises no event, and listeners keep
            // whatever alignment they had.
            Anchor = InventorySide.LEFT;
        }

        #endregion Private Methods
    }
}
