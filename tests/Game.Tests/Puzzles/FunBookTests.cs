using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Puzzles
{
    public class FunBookTests : PuzzleRigTest
    {
        [Fact]
        public void DragsTurnWholePagesAndTheLastPageInteracts()
        {
            MainCamera();
            var clip = new AnimationClip { length = 3f };
            var done = Asset<EventReaction>("Done", r => r.eventToTrigger = new UnityEngine.Events.UnityEvent());
            Hook(done.eventToTrigger, "last page");
            var target = Make<Interactable>("Target", default(Vector3), i => { i.Save = false; i.defaultReactionCollection = Scenes.Reactions(done); });
            var pages = Make<AnimationHandler>("Pages", default(Vector3), h => { h.Animation = h.gameObject.AddComponent<Animation>(); h.Clip = clip; h.TargetInteraction = target; });
            Make<FunBookController>("Book", default(Vector3), b =>
            {
                b.MainCamera = Camera.main;
                b.AnimationHandler = pages;
                b.AnimationSpeed = 10;
                b.DragFrom = Make<Transform>("From", Vector3.left);
                b.DragTo = Make<Transform>("To", Vector3.right);
            });
            Vector2 middle = new Vector2(960, 540);

            // Ten drag frames along the pages turn 10/6 of a page; let go, the book settles on the second.
            Gesture.Drag("Book", middle, middle + new Vector2(400, 0), 10);
            PlayerLoop.RunSeconds(1);
            Assert.Equal(2f, clip.sampledTime, 3);
            // Across the pages nothing turns; back along them, a page goes back.
            Gesture.Drag("Book", middle, middle + new Vector2(0, 400), 10);
            PlayerLoop.RunSeconds(1);
            Assert.Equal(2f, clip.sampledTime, 3);
            Gesture.Drag("Book", middle, middle - new Vector2(400, 40), 5);
            PlayerLoop.RunSeconds(1);
            Assert.Equal(1f, clip.sampledTime, 3);
            Assert.Empty(Raised);

            Gesture.Drag("Book", middle, middle + new Vector2(400, 0), 15);
            PlayerLoop.RunFrames(1);
            Assert.Equal(3f, clip.sampledTime, 3);
            Assert.Equal(new[] { "last page" }, Raised);
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
        }
    }
}
