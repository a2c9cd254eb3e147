using UnityEngine;
using Quadanor.Core;

/// <summary>
/// Holds a deck asset reference so it can be assigned in the inspector.
/// </summary>
public class SDeck : MonoBehaviour
{
    public soDeck soDeck;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

public abstract class SObject : ScriptableObject
{
    public abstract void Init();
}

[CreateAssetMenu(menuName = "TestBundleBuilder/Card")]
public class soCard : SObject
{
    public Material[] Materials;
    public Texture texture;

    public override void Init()
    {

    }
}
[CreateAssetMenu(menuName = "TestBundleBuilder/Deck")]
public class soDeck : SObject
{
    /// <summary>
    /// Starts with 10 empty slots that are filled in the inspector.
    /// </summary>
    public soCard[] Cards = new soCard[10];

    public override void Init()
    {
    }
}
