/*
 * Holds the data for one inventory item, created as an asset from the editor menu: its sprite,
 * preview object name, type, whether it can be transferred, in-play object and display name.
 */
using UnityEngine;
using Quadanor.Core;
using Quadanor.Core.InventorySystem;
using Quadanor.Core.InventorySystem.UnityComponents;

[CreateAssetMenu(fileName = "Item", menuName = "ItemData", order = 1)]
public class Item : Quadanor.Core.InventorySystem.ItemBase
{
    public Sprite inventorySprite;
    public string previewObjectName;
    public enum ItemType
    {
        Regular,
        Idol
    }

    public ItemType Type;

    public bool IsTransferable;

    public GameObject ObjectInPlay;    
    public string DisplayName;
}
