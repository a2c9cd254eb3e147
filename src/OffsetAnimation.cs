/*
 * Scrolls a material's main texture offset each frame, moving linearly from OffsetStart to
 * OffsetTarget over AnimationTime seconds, then jumping back to the start and repeating.
 */
using UnityEngine;

public class OffsetAnimation : MonoBehaviour
{
    public Vector2 OffsetStart = Vector2.zero;
    public Vector2 OffsetTarget = new Vector2(1, 0);
    public Material TargetMaterial;
    public float AnimationTime = 1f;

    private float executionTime = 0;
    private float lerp = 0;

    private void Update()
    {
        // The modulo wraps elapsed time, so with AnimationTime 1 an accumulated 1.2 s becomes 0.2
        // and the offset restarts near OffsetStart.
        executionTime = (executionTime + Time.deltaTime) % AnimationTime;
        lerp = executionTime / AnimationTime;

        TargetMaterial.SetTextureOffset("_MainTex",
            new Vector2(Mathf.Lerp(OffsetStart.x, OffsetTarget.x, lerp),
                        Mathf.Lerp(OffsetStart.y, OffsetTarget.y, lerp))
        );
    }
}
