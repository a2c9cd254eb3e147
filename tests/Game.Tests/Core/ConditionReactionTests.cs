/*
 * Tests for conditions, reactions, interactables and the data resetter, built from assets and
 * objects made through the shared test base. The helpers at the top form a small kit. Cond makes a
 * condition asset, Conditions serves the scene and shared condition lists through Resources, and
 * Reactions and React put reaction assets into a ReactionCollection. Most tests run one PlayerLoop
 * frame before acting, so start-up code on the built objects has run first, then advance frames or
 * seconds to reach delayed work.
 */
using System.Collections.Generic;
using Quadanor.Core.Audio;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Saver;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Core
{
    public class ConditionReactionTests : GameTest
    {
        /// <summary>
        /// Each call makes a new asset named after the hash, so two calls with the same hash give
        /// distinct objects that only share hash and state.
        /// </summary>
        internal static Condition Cond(int hash, bool satisfied)
        {
            return Asset<Condition>("Condition" + hash, c => { c.hash = hash; c.satisfied = satisfied; });
        }

        /// <summary>The active scene's AllConditions and the shared one, served from Resources.</summary>
        internal static void Conditions(Condition[] scene, Condition[] shared)
        {
            // The scene's list is keyed by the active scene's name, so loading another scene
            // without such a resource leaves no scene list to find.
            Resources.Add(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, Asset<AllConditions>(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, a => a.conditions = scene));
            Resources.Add("AllConditions", Asset<AllConditions>("AllConditions", a => a.conditions = shared));
        }

        /// <summary>
        /// Builds a GameObject holding one ReactionCollection with the given reactions; with no
        /// arguments the array is empty.
        /// </summary>
        internal static ReactionCollection Reactions(string name, params Reaction[] reactions)
        {
            return Build(name, go => go.AddComponent<ReactionCollection>().reactions = reactions).GetComponent<ReactionCollection>();
        }

        /// <summary>
        /// The asset is named after the reaction type, so several reactions of one type in a
        /// collection share a name.
        /// </summary>
        internal static T React<T>(System.Action<T> setup) where T : Reaction
        {
            return Asset<T>(typeof(T).Name, setup);
        }

        [Fact]
        public void CheckConditionComparesStatesAndTheSharedListWins()
        {
            // Scene list: 1 satisfied, 2 unsatisfied; shared list: 2 satisfied. A check passes
            // when the stored state equals the asked state.
            Conditions(new[] { Cond(1, true), Cond(2, false) }, new[] { Cond(2, true) });

            Assert.True(AllConditions.CheckCondition(Cond(1, true)));
            Assert.False(AllConditions.CheckCondition(Cond(1, false)));
            // Hash 2 is false in the scene list but true in the shared one, and the expected pass
            // shows the shared entry decides.
            Assert.True(AllConditions.CheckCondition(Cond(2, true)));
            // Hash 3 is in neither list, and even an unsatisfied request is expected to fail.
            Assert.False(AllConditions.CheckCondition(Cond(3, false)));

            // With a null entry ahead of a matching one, the check is expected to fail.
            AllConditions.Instance.conditions = new Condition[] { null, Cond(1, true) };
            Assert.False(AllConditions.CheckCondition(Cond(1, true)));

            // A scene without its own conditions, then a start without any.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
            // One frame lets the scene change take effect before checking.
            PlayerLoop.RunFrames(1);
            Assert.False(AllConditions.CheckCondition(Cond(1, true)));
            Restart();
            Assert.False(AllConditions.CheckCondition(Cond(1, true)));
        }

        [Fact]
        public void InteractableRunsTheFirstSatisfiedCollectionElseTheDefaultAndRecordsIt()
        {
            Condition open = Cond(7, false);
            // Only hash 7 exists and starts unsatisfied, so the handle's required condition fails
            // at first.
            Conditions(new[] { open }, new Condition[0]);
            // The interactable expects an inventory object in the scene.
            new GameObject("Inventory").AddComponent<Quadanor.Core.InventorySystem.InventoryBase>();
            var door = new GameObject("Door");
            var lamp = new GameObject("Lamp");
            ReactionCollection opens = Reactions("Opens", React<GameObjectReaction>(r => r.gameObject = door));
            ReactionCollection lights = Reactions("Lights", React<GameObjectReaction>(r => { r.gameObject = lamp; r.activeState = true; }));
            // The lamp is switched off after its reaction was set up, so seeing it on later proves
            // the default collection ran.
            lamp.SetActive(false);
            Interactable handle = Build("Handle", go =>
            {
                var i = go.AddComponent<Interactable>();
                i.conditionCollections = new[] { new ConditionCollection { requiredConditions = new[] { Cond(7, true) }, reactionCollection = opens } };
                i.defaultReactionCollection = lights;
            }).GetComponent<Interactable>();
            PlayerLoop.RunFrames(1);

            Assert.False(handle.AreConditionsSatisfied());
            // Conditions fail here, so the default collection runs and should turn the lamp on.
            handle.Interact();
            open.satisfied = true;
            Assert.True(handle.AreConditionsSatisfied());
            // Now hash 7 holds, so the first collection runs instead and should turn the door off.
            handle.InteractDrag();
            // With Save off, this third interaction is expected to leave no entry on the stack.
            handle.Save = false;
            handle.Interact();
            PlayerLoop.RunFrames(1);

            Assert.True(lamp.activeSelf);
            Assert.False(door.activeSelf);
            // Three interactions are made but only two entries are expected, the last having been
            // made with Save turned off.
            Assert.Equal(2, PlayerReactStack.GetInstance().Count);
        }

        [Fact]
        public void DelayedReactionWaitsItsDelayOfGameTime()
        {
            var target = new GameObject("Target");
            // activeState is left unset, so the reaction is expected to deactivate the target once
            // 0.5 s have passed.
            ReactionCollection reactions = Reactions("Reactions", React<GameObjectReaction>(r => { r.gameObject = target; r.delay = 0.5f; }));
            PlayerLoop.RunFrames(1);

            reactions.React();
            // At 0.45 s the 0.5 s delay has not elapsed; a further 0.1 s brings it to 0.55 s.
            PlayerLoop.RunSeconds(0.45f);
            Assert.True(target.activeSelf);
            PlayerLoop.RunSeconds(0.1f);
            Assert.False(target.activeSelf);
        }

        [Fact]
        public void ReactionsDoWhatTheySay()
        {
            Condition condition = Cond(3, false);
            var parent = new GameObject("Parent").transform;
            parent.position = new Vector3(5, 0, 0);
            var child = new GameObject("Child").transform;
            Animator animator = new GameObject("Animator").AddComponent<Animator>();
            var clip = new AnimationClip { name = "Open", length = 1f };
            Animation animation = new GameObject("Animation").AddComponent<Animation>();
            AudioSource light = new GameObject("Light").AddComponent<AudioSource>();
            BoxCollider box = new GameObject("Box").AddComponent<BoxCollider>();
            SphereCollider sphere = new GameObject("Sphere").AddComponent<SphereCollider>();
            Text text = null;
            TextManager manager = Build("Texts", go =>
            {
                text = go.AddComponent<Text>();
                go.AddComponent<TextManager>().text = text;
            }).GetComponent<TextManager>();
            var fired = new UnityEvent();
            int events = 0;
            fired.AddListener(() => events++);

            ReactionCollection reactions = Reactions("Reactions",
                React<ConditionReaction>(r => { r.condition = condition; r.satisfied = true; }),
                React<SetParentReaction>(r => { r.parent = parent; r.child = child; }),
                React<AnimatorReaction>(r => { r.animator = animator; r.trigger = "Open"; }),
                React<AnimationReaction>(r => { r.animationComponent = animation; r.animationClip = clip; }),
                React<BehaviourReaction>(r => r.behaviour = light),
                React<ColliderReaction>(r => r.collider = box),
                React<ColliderReaction>(r => { r.collider = sphere; r.destroy = true; }),
                React<EventReaction>(r => r.eventToTrigger = fired),
                React<TextReaction>(r => { r.message = "Hello"; r.textColor = Color.red; r.delay = 0.2f; }));
            // One frame lets the collection and its reactions start before React is called.
            PlayerLoop.RunFrames(1);

            reactions.React();
            // The condition reaction is expected to act at once inside React, before any frame
            // runs.
            Assert.True(condition.satisfied);
            // Two frames give the non-delayed reactions time to finish.
            PlayerLoop.RunFrames(2);

            Assert.Equal(parent, child.parent);
            // The child was at the world origin and the parent at x = 5, so keeping its world
            // position gives a local x of -5.
            Assert.Equal(new Vector3(-5, 0, 0), child.localPosition);
            Assert.True(animator.GetBool("Open"));
            Assert.True(animation.IsPlaying("Open"));
            // The audio source is used as a plain Behaviour, and the reaction is expected to
            // switch it off.
            Assert.False(light.enabled);
            Assert.False(box.enabled);
            // The sphere's collider was destroyed, and Unity's overloaded equality makes a
            // destroyed object compare equal to null.
            Assert.True(sphere == null);
            Assert.Equal(1, events);
            // The text reaction has a 0.2 s delay, so after two frames the label is still empty.
            Assert.Equal(string.Empty, text.text);
            PlayerLoop.RunSeconds(0.2f);
            Assert.Equal("Hello", text.text);
            Assert.Equal(Color.red, text.color);
        }

        [Fact]
        public void AudioAndSaveReactions()
        {
            // The save reaction needs a current user profile.
            Quadanor.Core.User.ProfilesManager.SetCurrentUser(Quadanor.Core.User.ProfilesManager.CreateUser("Ann"));
            GameObject saverObject = Build("Saver", go =>
            {
                go.AddComponent<GameBot>();
                go.AddComponent<Saver>();
            });
            new GameObject("Coroutines").AddComponent<CoroutineHandler>();
            TrackPlayer player = new GameObject("Player").AddComponent<TrackPlayer>();
            // 44100 samples at 44100 Hz gives a clip of one second.
            var track = Asset<ScriptableTrack>("Track", t => { t.Tracks = new[] { AudioClip.Create("clip", 44100, 1, 44100, false) }; t.Volume = 1f; t.Pitch = 1f; });
            ReactionCollection reactions = Reactions("Reactions",
                React<AudioReaction>(r => { r.player = player; r.track = track; }),
                React<SaveReaction>(r => { }));
            PlayerLoop.RunFrames(1);

            // While isLoad is set, the audio reaction is expected not to start the track.
            saverObject.GetComponent<GameBot>().isLoad = true;
            reactions.React();
            // Only the audio reaction's effect is checked here; the save is checked later by
            // elapsed time.
            Assert.False(player.AudioSource.isPlaying);
            saverObject.GetComponent<GameBot>().isLoad = false;
            reactions.React();
            Assert.True(player.AudioSource.isPlaying);

            // The save file is expected to appear after 0.9 s but before 1.1 s.
            PlayerLoop.RunSeconds(0.9f);
            Assert.False(Saver.ifSaved("Untitled"));
            PlayerLoop.RunSeconds(0.2f);
            Assert.True(Saver.ifSaved("Untitled"));
        }

        [Fact]
        public void DataResetterClearsConditionsBeforeAnyStart()
        {
            // Both conditions start satisfied so that a reset shows up as false.
            var all = Asset<AllConditions>("All", a => a.conditions = new[] { Cond(1, true), Cond(2, true) });
            Build("Resetter", go => go.AddComponent<DataResetter>().resettableScriptableObjects = new ResettableScriptableObject[] { all });

            // No frame runs, so the reset must happen while the resetter is being built.
            Assert.False(all.conditions[0].satisfied);
            Assert.False(all.conditions[1].satisfied);
        }
    }
}
