namespace Quadanor.Riddlord.Inventory
{
    /// <summary>
    /// The screen edge the inventory docks to; NONE is never taken by InventoryLayout.
    /// </summary>
    public enum InventorySide
    {
        LEFT,
        RIGHT,
        NONE
    }
}
