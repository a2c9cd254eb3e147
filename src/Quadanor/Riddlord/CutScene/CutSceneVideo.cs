/*
 * Moves to the next scene when the media player raises OnEnd, subscribing only while the component
 * is enabled.
 */
using UnityEngine;

namespace Quadanor.Riddlord.CutScene
{
    public class CutSceneVideo : CutSceneBase
    {
        public MediaPlayerCtrl Player;

        private void OnEnable()
        {
            Player.OnEnd += VideoClipEndReached;
        }

        private void OnDisable()
        {
            Player.OnEnd -= VideoClipEndReached;
        }

        void VideoClipEndReached()
        {
            NextScene();
        }
    }
}
