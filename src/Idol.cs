/*
 * Inventory item asset, creatable from the asset menu, that adds an overlay color.
 */
using UnityEngine;

[CreateAssetMenu]
public class Idol : Item
{
    public Color OverlayColor;
}
