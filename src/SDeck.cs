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
