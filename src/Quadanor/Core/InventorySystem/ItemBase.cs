/*
 * Empty ScriptableObject type for inventory items, held by InventoryBase.
 */
using UnityEngine;

namespace Quadanor.Core.InventorySystem
{
    public class ItemBase : ScriptableObject
    {
    }
}
