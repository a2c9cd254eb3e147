/*
 * Scrolls the upper-cased credits text upward from just below the viewport to just above it, then
 * moves on through the base class's NextScene; Progress runs from 0 to 1 over the scroll.
 */
using Quadanor.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quadanor.Riddlord.CutScene
{
    public class CreditsController : CutSceneBase
    {
        public RectTransform Credits;
        public RectTransform Viewport;
        public Text CreditsText;
        public float Progress;
        public float Speed = 1f;

        protected override void Start()
        {
            base.Start();

            CreditsText.text = CreditsText.text.ToUpper();

            StartCoroutine(CreditsCoroutine());
        }

        IEnumerator CreditsCoroutine()
        {
            var creditsColor = CreditsText.color;
            creditsColor.a = 0f;
            CreditsText.color = creditsColor;

            // Setting pos to lowest Y position
            yield return null;

            Debug.Log(-Credits.sizeDelta.y/2f + " : " + Viewport.sizeDelta.y/2f);
            // Start and end sit half a viewport beyond the credits' half height: credits 2000 high
            // in a viewport 800 high give yMin -1400 and yMax 1400, a 2800-unit run taking 2800
            // seconds at Speed 1.
            float yMin = (-Credits.sizeDelta.y/2f) - (Viewport.sizeDelta.y/2f);
            float yMax = -yMin;
            float y = yMin;
            Credits.anchoredPosition = new Vector2(Credits.anchoredPosition.x, yMin);
            creditsColor.a = 1f;
            CreditsText.color = creditsColor;

            Progress = 0f;
            // The loop ends only when the clamp lands y exactly on yMax, so a Speed of zero or
            // below never finishes.
            while (Progress != 1f)
            {
                // Vertical scroll
                y = Mathf.Clamp(y + Time.deltaTime * Speed, yMin, yMax);
                Credits.anchoredPosition = new Vector2(Credits.anchoredPosition.x, y);

                // Progress
                Progress = Mathf.InverseLerp(yMin, yMax, y);

                yield return null;
            }

            NextScene();
        }
    }
}
