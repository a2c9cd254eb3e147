using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.UI
{
    /// <summary>
    /// Links a Slider to a ScrollRect's vertical content position; the two flags keep each update
    /// from echoing back.
    /// </summary>
    public class Scrollbar : MonoBehaviour
    {
        //Components
        public Slider Slider;
        public ScrollRect ScrollRect;
        public RectTransform ContentTransform;
        public RectTransform ViewportTransform;

        public bool ScrollRectValueManuallyChanged = false;
        public bool SliderValueManuallyChanged = false;

        private void OnEnable()
        {
            ScrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
            Slider.onValueChanged.AddListener(OnSliderValueChanged);
        }

        private void OnDisable()
        {
            ScrollRect.onValueChanged.RemoveListener(OnScrollRectValueChanged);
            Slider.onValueChanged.RemoveListener(OnSliderValueChanged);
        }

        public void OnSliderValueChanged(float value)
        {
            if (ScrollRectValueManuallyChanged)
            {
                ScrollRectValueManuallyChanged = false;
                return;
            }

            // Negative when the content is taller than the viewport, for example 400 - 1000 =
            // -600.
            float viewSurfaceHeight = ViewportTransform.rect.height - ContentTransform.rect.height;
            float half = viewSurfaceHeight / 2f;
            // With half = -300, value 0 gives y = -300 and value 1 gives y = 300.
            float delta = Mathf.Lerp(half, -half, value);
            ContentTransform.anchoredPosition = new Vector2(ContentTransform.anchoredPosition.x, delta);
            SliderValueManuallyChanged = true;
        }

        public void OnScrollRectValueChanged(Vector2 delta)
        {
            //Value updated by OnSliderValueChanged method, skip
            if (SliderValueManuallyChanged)
            {
                SliderValueManuallyChanged = false;
                return;
            }

            float viewSurfaceHeight = ViewportTransform.rect.height - ContentTransform.rect.height;

            float half = viewSurfaceHeight / 2f;
            //Delta
            float delta2 = ContentTransform.anchoredPosition.y + half;
            // Inverse of the mapping above: y = 300 gives delta2 = 0 and a value of 1, and
            // y = -300 gives 0.
            // The slider calls back at once, so the flag is up before the value is set and down
            // after, also when the value does not change.
            ScrollRectValueManuallyChanged = true;
            Slider.value = Mathf.Clamp(1 - (delta2 / viewSurfaceHeight), 0, 1);
            ScrollRectValueManuallyChanged = false;
        }
    }
}
