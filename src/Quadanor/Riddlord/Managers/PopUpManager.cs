/*
 * Shows timed pop-ups. Each Show overload leads to the five-argument version. It picks the first
 * container of the requested type, fills in its texts and optional icon, and restarts that
 * container's fade coroutine. The coroutine fades in, holds, fades out and deactivates the object.
 * Each container has its own coroutine, so pop-ups of different types can show at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quadanor.Core;

namespace Quadanor.Riddlord.Managers
{
    public class PopUpManager : Singleton<PopUpManager>
    {
        public List<PopUpContainer> Containers;
        const float DEFAULT_SHOW_TIME = 3f;
        public float FadeSpeed = 1f;

        public void Show(PopUpType type, string title, string description)
        {
            Show(type, title, description, null, DEFAULT_SHOW_TIME);
        }

        public void Show(PopUpType type, string title, string description, float time)
        {
            Show(type, title, description, null, time);
        }

        public void Show(PopUpType type, string title, string description, Sprite icon)
        {
            Show(type, title, description, icon, DEFAULT_SHOW_TIME);
        }

        public void Show(PopUpType type, string title, string description, Sprite icon, float time)
        {

            // If several containers share a type, only the first one is ever used.
            PopUpContainer container = Containers.FirstOrDefault(x => x.Type == type);
            if(container == null)
            {
                Debug.Log("No template for selected pop up type.");
                return;
            }
            // A null icon leaves the sprite from an earlier call in place.
            if (icon != null)
            {
                container.Icon.sprite = icon;
            }
            container.Title.text = title.Trim();
            container.Description.text = description.Trim();


            // Stopping the running fade means a repeat Show on the same container starts again
            // from alpha 0 instead of two fades fighting over one CanvasGroup.
            if(container.FadeCoroutine != null)
            {
                StopCoroutine(container.FadeCoroutine);
            }
            container.FadeCoroutine = StartCoroutine(FaderCoroutine(container, time));
            
        }

        IEnumerator FaderCoroutine(PopUpContainer container, float time)
        {
            container.Object.SetActive(true);
            float lerp = 0f;

            container.CanvasGroup.alpha = 0f;
            // Waits one frame after activation and the text change, then forces the layout groups
            // to rebuild so they size to the new text.
            yield return null;
            if (container.LayoutGroups != null)
            {
                foreach (var layoutGroup in container.LayoutGroups)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.transform as RectTransform);
                }
            }

            // Example with FadeSpeed 1 and the default time: about 1 s fading in, 3 s shown and 1
            // s fading out.
            while (lerp != 1f)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * FadeSpeed, 0f, 1f);
                container.CanvasGroup.alpha = lerp;

                yield return null;
            }
            yield return new WaitForSeconds(time);

            while (lerp != 0f)
            {
                lerp = Mathf.Clamp(lerp - Time.deltaTime * FadeSpeed, 0f, 1f);
                container.CanvasGroup.alpha = lerp;

                yield return null;
            }

            container.Object.SetActive(false);
        }
    }
}
