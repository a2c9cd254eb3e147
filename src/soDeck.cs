/*
 * Defines an abstract ScriptableObject with Init, and a deck asset holding ten card slots that
 * start null.
 */
using UnityEngine;
using Quadanor.Core;

public abstract class SObject : ScriptableObject
{
    public abstract void Init();
}

[CreateAssetMenu(menuName = "TestBundleBuilder/Deck")]
public class soDeck : SObject
{
    public soCard[] Cards = new soCard[10];

    public override void Init()
    {
    }
}
