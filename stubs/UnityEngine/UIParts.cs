// Stand-in for Unity's Sprite, CanvasGroup and UI Image: they keep their fields (a CanvasGroup that does not block raycasts keeps gestures off its objects); nothing is drawn.

namespace UnityEngine
{
    public sealed class Sprite : Object { }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Image : Graphic
    {
        float m_fillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
    }
}
