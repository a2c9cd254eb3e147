/*
 * Checks that dragging the book turns its page animation and settles on a whole page once
 * released, that a drag across the page direction turns nothing, and that reaching the clip's end
 * raises the target interaction. Each settled page is one second of the three-second clip driven
 * by the AnimationHandler.
 */
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class FunBookTests : PuzzleTest
    {
        [Fact]
        public void DragsTurnWholePagesAndTheLastPageInteracts()
        {
            MainCamera();
            // Sampled times 1, 2 and 3 are the settled pages; 3 is the clip's end, the last page.
            var clip = new AnimationClip { length = 3f };
            Interactable target = Interaction("last page");
            var pages = Make<AnimationHandler>("Pages", h => { h.Animation = h.gameObject.AddComponent<Animation>(); h.Clip = clip; h.TargetInteraction = target; });
            Make<FunBookController>("Book", b =>
            {
                b.MainCamera = Camera.main;
                b.AnimationHandler = pages;
                // DragFrom and DragTo lie along x, so horizontal drags run along the pages.
                b.AnimationSpeed = 10;
                b.DragFrom = Make<Transform>("From", position: Vector3.left);
                b.DragTo = Make<Transform>("To", position: Vector3.right);
            });

            // Ten drag frames along the pages turn 10/6 of a page; let go, the book settles on the second.
            Swipe("Book", new Vector2(400, 0));
            PlayerLoop.RunSeconds(1);
            Assert.Equal(2f, clip.sampledTime, 3);
            // Across the pages nothing turns; back along them, a page goes back.
            Swipe("Book", new Vector2(0, 400));
            PlayerLoop.RunSeconds(1);
            Assert.Equal(2f, clip.sampledTime, 3);
            // The small vertical part of this drag does not stop it turning back, from 2 to 1.
            Swipe("Book", new Vector2(-400, -40), 5);
            PlayerLoop.RunSeconds(1);
            Assert.Equal(1f, clip.sampledTime, 3);
            Assert.Empty(Raised);

            // Fifteen frames carry the book to the clip's end, 3 s, and the last page's
            // interaction fires within one more frame.
            Swipe("Book", new Vector2(400, 0), 15);
            PlayerLoop.RunFrames(1);
            Assert.Equal(3f, clip.sampledTime, 3);
            Assert.Equal(new[] { "last page" }, Raised);
        }
    }
}
