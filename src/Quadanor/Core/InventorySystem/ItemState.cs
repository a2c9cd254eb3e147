namespace Quadanor.Core.InventorySystem.UnityComponents
{
    /// <summary>
    /// How an inventory slot shows its item: plain, selected, or open in the preview panel.
    /// </summary>
    public enum ItemState
    {
        IDLE,
        SELECTED,
        PREVIEW
    }
}
