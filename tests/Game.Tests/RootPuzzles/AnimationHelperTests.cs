/*
 * Tests helper components that tie one animation to another. ChemicalReactionController maps two
 * pour drags onto a fluid handler, and InteractionWithTwoAnimation mirrors a drag on a second
 * clip. ChangeClipForAnimationhandler swaps clip and interaction at each finish, and smaller parts
 * play, scroll, hide, reset and fire particles. In the upward drags made by AddUpDrag each swipe
 * frame adds 1/12, so six frames give 0.5.
 */
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using Xunit;

namespace Game.Tests.RootPuzzles
{
    public class AnimationHelperTests : PuzzleTest
    {
        [Fact]
        public void FlasksPouredInTheirWindowsFillTheFluidAndBothEmptiedFinishIt()
        {
            MainCamera();
            int reacted = 0;
            // The fluid's interaction counts in reacted, so the test can see the fill finish
            // exactly once.
            AnimationHandler fluid = AddHandler(Build("Fluid", _ => { }), "Fill", Interaction("Reacted", () => reacted++));
            var chem = Build("Chemistry", go =>
            {
                var c = go.AddComponent<ChemicalReactionController>();
                c.FluidReaction = fluid;
                c.chemicalReact1 = Build("Bubbles", b => b.AddComponent<ParticleSystem>()).GetComponent<ParticleSystem>();
                c.KOHlineDrag = AddUpDrag<LinearDrag>(Build("KOH", _ => { }), "PourKOH");
                c.HCNlineDrag = AddUpDrag<LinearDrag>(Build("HCN", _ => { }), "PourHCN");
            }).GetComponent<ChemicalReactionController>();
            // Both pours report their progress to the one controller method.
            chem.KOHlineDrag.GetComponent<AnimationHandler>().OnAnimationProgress.AddListener(chem.SetAnimationTime);
            chem.HCNlineDrag.GetComponent<AnimationHandler>().OnAnimationProgress.AddListener(chem.SetAnimationTime);
            PlayerLoop.RunFrames(1);

            Swipe("KOH", new Vector2(0, 120), 6);
            // KOH at 6/12 = 0.5: the part above 0.4 scales by 1.82, so 0.1 * 1.82 = 0.182 seconds
            // of fluid.
            Assert.Equal((0.5f - 0.4f) * 1.82f, fluid.Clip.sampledTime, 0.001f);
            // The bubbles wait for the second pour.
            Assert.False(chem.chemicalReact1.isPlaying);
            Swipe("HCN", new Vector2(0, 140), 7);
            // HCN at 7/12 adds (0.5833 - 0.49) * 1.65 ≈ 0.154 on top of KOH's 0.182, about 0.336
            // in all.
            Assert.Equal(0.182f + (7 / 12f - 0.49f) * 1.65f, fluid.Clip.sampledTime, 0.001f);
            Assert.True(chem.chemicalReact1.isPlaying);

            Swipe("KOH", new Vector2(0, 80), 4);
            Swipe("HCN", new Vector2(0, 80), 4);
            // KOH reaches 10/12 and HCN 11/12. A second later the fluid is at its end and its
            // interaction has fired once.
            PlayerLoop.RunSeconds(1);
            Assert.Equal(1f, fluid.Clip.sampledTime);
            Assert.Equal(1, reacted);
            PlayerLoop.RunSeconds(2);
            // Two seconds on, the bubbles have stopped.
            Assert.False(chem.chemicalReact1.isPlaying);
        }

        [Fact]
        public void SecondAnimationFollowsTheDragAndEachFinishMovesToTheNextClip()
        {
            MainCamera();
            LinearDrag lid = AddUpDrag<LinearDrag>(Build("Lid", _ => { }), "Lift");
            var two = Build("Hinge", go => AddHandler(go, "Swing").gameObject.AddComponent<InteractionWithTwoAnimation>()).GetComponent<InteractionWithTwoAnimation>();
            two.SecondAnimationHandler = two.GetComponent<AnimationHandler>();
            two._lineDrag = lid;
            // Lid progress drives the hinge clip: six frames put the lid at 0.5 and sample the
            // hinge's clip at 0.5.
            lid.GetComponent<AnimationHandler>().OnAnimationProgress.AddListener(two.SetTimeForSecondAnimation);
            PlayerLoop.RunFrames(1);
            Swipe("Lid", new Vector2(0, 120), 6);
            Assert.Equal(0.5f, two.GetComponent<Animation>().clip.sampledTime, 0.001f);

            // A dial whose each finish runs the next clip and interaction; the second clip is the longer.
            int[] done = new int[3];
            // Open0 lasts 1 second and Open1 lasts 2.
            var clips = new[] { Clip("Open0", 1), Clip("Open1", 2) };
            GameObject dial = Build("Dial", go =>
            {
                AddHandler(go, "Open0");
                go.AddComponent<CircularDrag>();
                var change = go.AddComponent<ChangeClipForAnimationhandler>();
                change.anim = go.GetComponent<AnimationHandler>();
                change._dragbase = go.GetComponent<CircularDrag>();
                change.Clips = clips;
            });
            var changer = dial.GetComponent<ChangeClipForAnimationhandler>();
            changer.Interactions = new Interactable[3];
            for (int i = 0; i < 3; i++)
            {
                // n copies i so each lambda counts its own finish, and each finish also moves the
                // changer on to the next clip and interaction.
                int n = i;
                changer.Interactions[i] = Interaction("Finish" + i, () => { done[n]++; changer.ChangeClipAndInteraction(); });
            }
            // The handler starts on the first clip and first interaction, so the first finish is
            // Finish0.
            changer.anim.TargetInteraction = changer.Interactions[0];
            changer.anim.Clip = clips[0];
            PlayerLoop.RunFrames(1);

            // A quarter turn round the screen middle runs Open0 to its end.
            DragAround("Dial", Scenes.ScreenMiddle, 100, 0, 90);
            PlayerLoop.RunFrames(2);
            Assert.Equal(new[] { 1, 0, 0 }, done);
            Assert.Same(clips[1], changer.anim.Clip);
            // After the first finish the handler plays Open1 and the dial's time is back at 0.
            Assert.Equal(0f, dial.GetComponent<CircularDrag>().AnimationTime);
            DragAround("Dial", Scenes.ScreenMiddle, 100, 0, 90);
            PlayerLoop.RunFrames(2);
            Assert.Equal(new[] { 1, 1, 0 }, done);
            // The second quarter turn finishes Open1 at its full 2 seconds, and with no clip after
            // it Open1 stays on.
            Assert.Equal(2f, clips[1].sampledTime);
            Assert.Same(clips[1], changer.anim.Clip);
        }

        [Fact]
        public void SceneEffectsPauseHideShowScrollAndReset()
        {
            GameObject door = Build("Door", go => { AddAnimation(go, "Open", 2f); go.AddComponent<PartialAnimation>(); });
            AnimationState open = door.GetComponent<Animation>()["Open"];
            // PlayAnimationUntilTime(0.5) plays Open up to 0.5 seconds and stops there. A second
            // call partway through still stops at 0.5.
            door.GetComponent<PartialAnimation>().PlayAnimationUntilTime(0.5f);
            PlayerLoop.RunSeconds(0.3f);
            door.GetComponent<PartialAnimation>().PlayAnimationUntilTime(0.5f);
            PlayerLoop.RunSeconds(1);
            Assert.Equal(0.5f, open.time, 0.02f);
            // Asked again once already at 0.5, it plays on to the clip's 2-second end and stops.
            door.GetComponent<PartialAnimation>().PlayAnimationUntilTime(0.5f);
            PlayerLoop.RunSeconds(2);
            Assert.False(door.GetComponent<Animation>().isPlaying);
            Assert.Equal(2f, open.time);

            Material water = NewMaterial("Water"), dissolve = NewMaterial("Dissolve");
            dissolve.SetFloat("_DissolveAmount", 0.7f);
            GameObject hidden = Build("Hidden", _ => { });
            var sparks = Build("Sparks", go =>
            {
                var offset = go.AddComponent<OffsetAnimation>();
                offset.TargetMaterial = water;
                go.AddComponent<HideObjectController>().ObjToHide = hidden;
                go.AddComponent<MeshRenderer>().sharedMaterial = dissolve;
                go.AddComponent<CylinderFocusResetMaterial>();
                go.AddComponent<PlayParticles>();
            }).GetComponent<PlayParticles>();
            // A quarter second in, the water texture has scrolled 0.25, the hide controller has
            // hidden its object, and the dissolve amount is reset to 0.
            PlayerLoop.RunSeconds(0.25f);
            Assert.Equal(0.25f, water.GetTextureOffset("_MainTex").x, 0.001f);
            Assert.False(hidden.activeSelf);
            Assert.Equal(0f, dissolve.GetFloat("_DissolveAmount"));
            sparks.GetComponent<HideObjectController>().MakeVisibleObject();
            Assert.True(hidden.activeSelf);
            // StartParticles(1) plays the particles for about a second: still on at 0.9, off by
            // 1.1.
            sparks.StartParticles(1);
            PlayerLoop.RunSeconds(0.9f);
            Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);
            PlayerLoop.RunSeconds(0.2f);
            Assert.False(sparks.GetComponent<ParticleSystem>().isPlaying);
        }
    }
}
