/*
 * After the base setup, waits as long as the Animation's clip lasts, in scaled game time, then
 * loads the scene that follows the cut-scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.CutScene
{
    public class CutSceneAnimation : CutSceneBase
    {
        public Animation Animation;

        protected override void Start()
        {
            base.Start();

            StartCoroutine(WaitForAnimation());
        }

        IEnumerator WaitForAnimation()
        {
           yield return new WaitForSeconds(Animation.clip.length);

            NextScene();
        }
    }
}
