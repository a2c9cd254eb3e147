/*
 * Shows the scrollbar object only when the content is at least as tall as the viewport. The check
 * runs at Start and again whenever this object's RectTransform changes size.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollbarEnabler : UIBehaviour
{
    public RectTransform Viewport;
    public RectTransform Content;
    public GameObject Scrollbar;

    protected override void Start()
    {
        UpdateScrollBarState();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        UpdateScrollBarState();
    }

    private void UpdateScrollBarState()
    {
        // Equal heights count too, so content that exactly fills the viewport still shows the
        // scrollbar.
        Scrollbar.SetActive(Content.rect.height >= Viewport.rect.height);
    }
}
