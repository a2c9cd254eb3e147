namespace Quadanor.Riddlord.Inventory
{
    /// <summary>
    /// Whether the inventory panel is slid out or tucked in.
    /// </summary>
    public enum InventoryState
    {
        EXPANDED,
        SHRINKED
    }
}
