/*
 * Floating image shown under the pointer during an item drag: Enable shows the item's sprite, and
 * Disable hides it and clears the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Riddlord.Inventory
{
    public class InventoryDragItem : MonoBehaviour
    {
        #region Public Fields

        public GameObject GameObject;
        public RectTransform RTransform;
        public Image ImageItem;

        #endregion Public Fields

        #region Public Methods

        public void Enable(Sprite sprite)
        {
            ImageItem.sprite = sprite;
            ImageItem.enabled = true;
        }

        public void Disable()
        {
            ImageItem.sprite = null;
            ImageItem.enabled = false;
        }

        public void SetPosition(Vector2 position)
        {
            // Sets the world position, whereas InventoryDrag moves the image through
            // anchoredPosition.
            RTransform.position = position;
        }

        #endregion Public Methods
    }
}
