/*
 * Pivot and anchor presets that place a RectTransform against the left or right edge of its
 * parent, with extension methods that write the matching normalized values.
 */
using UnityEngine;

namespace Quadanor.Riddlord.Inventory
{
    public enum PivotPresets
    {
        MiddleLeft,
        MiddleRight
    }

    public enum AnchorPresets
    {
        VertStretchLeft,
        VertStretchRight
    }

    /// <summary>
    /// Sets a RectTransform's pivot or anchors to a named preset; the anchored position is kept.
    /// </summary>
    public static class RectTransformExtensions
    {
        /// <summary>
        /// A pivot x of 0 or 1 puts the pivot on the left or right edge, and a y of 0.5 puts it at
        /// mid-height.
        /// </summary>
        public static void SetPivot(this RectTransform source, PivotPresets preset)
        {
            switch (preset)
            {
                case PivotPresets.MiddleLeft:
                    source.pivot = new Vector2(0, 0.5f);
                    break;
                case PivotPresets.MiddleRight:
                    source.pivot = new Vector2(1, 0.5f);
                    break;
            }
        }

        public static void SetAnchor(this RectTransform source, AnchorPresets preset)
        {
            switch (preset)
            {
                // Min and max share one x, so the rect keeps its own width at that edge, while y
                // running from 0 to 1 stretches it over the parent's full height.
                case AnchorPresets.VertStretchLeft:
                    source.anchorMin = new Vector2(0, 0);
                    source.anchorMax = new Vector2(0, 1);
                    break;
                case AnchorPresets.VertStretchRight:
                    source.anchorMin = new Vector2(1, 0);
                    source.anchorMax = new Vector2(1, 1);
                    break;
            }
        }
    }
}
