using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
    /// <summary>
    /// This reaction uses the TextManager
    /// to play a message on the screen
    /// </summary>
    public class TextReaction : Reaction
    {
        public string message;
        public Color textColor = Color.white;
        public float delay;

        private TextManager textManager;

        protected override void SpecificInit()
        {
            // Needs a TextManager in the scene at init. The lookup is cached and not repeated.
            textManager = FindObjectOfType<TextManager>();
        }

        protected override void ImmediateReaction()
        {
            // Delay and colour are passed through to the manager unchanged.
            textManager.DisplayMessage(message, textColor, delay);
        }
    }
}
