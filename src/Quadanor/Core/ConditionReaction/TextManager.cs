/*
 * Shows a message in the text field after a wait: DisplayMessage starts a coroutine that waits
 * delay seconds of game time, then sets the text and its colour. Calls that overlap each run their
 * own wait, so the one that finishes last sets what is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.ConditionReaction
{
    /// <summary>
    /// Shows messages of TextReaction on the screen.
    /// </summary>
    public class TextManager : MonoBehaviour
    {
        public Text text;

        public void DisplayMessage(string message, Color textColor, float delay)
        {
            StartCoroutine(Display(message, textColor, delay));
        }

        private IEnumerator Display(string message, Color textColor, float delay)
        {
            yield return new WaitForSeconds(delay);
            text.text = message;
            text.color = textColor;
        }
    }
}
