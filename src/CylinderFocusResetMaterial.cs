using UnityEngine;

/// <summary>
/// Resets the shared material's dissolve amount at start.
/// </summary>
public class CylinderFocusResetMaterial : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Renderer renderer = GetComponent<MeshRenderer>();
        Material material = renderer.sharedMaterial;
        // sharedMaterial is the asset every renderer uses, so this reset affects them all.
        material.SetFloat("_DissolveAmount", 0.0f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
