/*
 * Serializable UnityEvent types carrying an Item, the drag one also with its pointer data, so they
 * can be wired in the inspector.
 */
using Quadanor.Riddlord;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Inventory
{
    [System.Serializable]
    public class ItemEvent : UnityEvent<Item>
    {
    }

    

    [System.Serializable]
    public class ItemDragEvent : UnityEvent<Item, PointerEventData> 
    { 

    }
}
