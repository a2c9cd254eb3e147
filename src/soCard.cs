/*
 * Card asset listing materials and a texture, made from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "TestBundleBuilder/Card")]
public class soCard : SObject
{
    public Material[] Materials;
    public Texture texture;

    public override void Init()
    {

    }
}
