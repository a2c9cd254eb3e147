/*
 * Singleton component that holds the currently active inventory item.
 */
namespace Quadanor.Core.InventorySystem
{
    public class InventoryBase : Singleton<InventoryBase>
    {
        public ItemBase activeItem;
    }
}
