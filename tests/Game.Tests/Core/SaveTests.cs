using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests.Core
{
    public class SaveTests : GameTest
    {
        readonly List<string> m_played = new List<string>();

        /// <summary>A location with a Saver and two switches registered by a parcer; a switch's reaction notes its name.</summary>
        Interactable[] Location()
        {
            Build("Saver", go =>
            {
                go.AddComponent<GameBot>();
                go.AddComponent<Saver>();
            });
            var switches = new Interactable[2];
            for (int i = 0; i < 2; i++)
            {
                string name = "Switch" + i;
                var played = new UnityEvent();
                // Entries are tagged while Saver.isLoading is set, which tells replays apart from
                // live interactions.
                played.AddListener(() => m_played.Add(name + (Saver.isLoading ? " replayed" : "")));
                ReactionCollection reactions = ConditionReactionTests.Reactions(name + "Reactions", ConditionReactionTests.React<EventReaction>(r => r.eventToTrigger = played));
                switches[i] = Build(name, go => go.AddComponent<Interactable>().defaultReactionCollection = reactions).GetComponent<Interactable>();
            }
            // The parcer registers the switches that the save refers to.
            Build("Parcer", go => go.AddComponent<InteractableListParcer>().transforms = new[] { switches[0].transform, switches[1].transform });
            PlayerLoop.RunFrames(1);
            return switches;
        }

        [Fact]
        public void InteractionsAreSavedPerUserAndSceneAndReplayedInOrder()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            Interactable[] switches = Location();
            // Switch1 goes first, so the replay order checks that order is kept, not index.
            switches[1].Interact();
            switches[0].Interact();
            PlayerLoop.RunFrames(2);
            Saver.GetInstance().Save();
            Assert.True(Saver.ifSaved("Untitled"));
            // Saves are kept per scene name: the active scene here is "Untitled", not
            // "Location_02".
            Assert.False(Saver.ifSaved("Location_02"));

            Restart();
            m_played.Clear();
            Location();
            Saver.GetInstance().Load();
            // Five frames is enough to replay both entries and end loading.
            PlayerLoop.RunFrames(5);

            Assert.Equal(new[] { "Switch1 replayed", "Switch0 replayed" }, m_played);
            Assert.False(Saver.isLoading);
            // Replaying must not add to the two entries already recorded.
            Assert.Equal(2, PlayerReactStack.GetInstance().Count);

            Saver.Delete("Untitled");
            Assert.False(Saver.ifSaved("Untitled"));
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Bob"));
            // Saves are also kept per user: Bob does not see Ann's save.
            Assert.False(Saver.ifSaved("Untitled"));
        }

        [Fact]
        public void LoadStepReplaysOneEntryAtATime()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Ann"));
            Interactable[] switches = Location();
            switches[0].Interact();
            switches[1].Interact();
            Saver.GetInstance().Save();
            PlayerLoop.RunFrames(2);
            m_played.Clear();

            // Each LoadStep replays a single saved entry and leaves loading on while entries
            // remain.
            Saver.GetInstance().LoadStep();
            PlayerLoop.RunFrames(2);
            Assert.Equal(new[] { "Switch0 replayed" }, m_played);
            Assert.True(Saver.isLoading);
            // isLoading is still true here, so this live interaction is also noted as replayed.
            switches[0].Interact();
            Saver.GetInstance().LoadStep();
            PlayerLoop.RunFrames(3);
            Assert.Equal(new[] { "Switch0 replayed", "Switch0 replayed", "Switch1 replayed" }, m_played);
            Assert.False(Saver.isLoading);
            Assert.Equal(2, PlayerReactStack.GetInstance().Count);
        }

        [Fact]
        public void ComponentSaverKeepsTransformActiveStateColliderAndConditions()
        {
            var door = new GameObject("Door");
            door.transform.position = new Vector3(1, 2, 3);
            door.transform.rotation = Quaternion.Euler(0, 90, 0);
            BoxCollider box = door.AddComponent<BoxCollider>();
            box.size = new Vector3(2, 2, 2);
            box.isTrigger = true;
            var conditions = Asset<AllConditions>("All", a => a.conditions = new[] { ConditionReactionTests.Cond(4, true) });
            ComponentSaver.Save("Door", door);
            ComponentSaver.Save("Door", conditions);

            door.transform.position = Vector3.zero;
            door.SetActive(false);
            box.size = Vector3.one;
            box.enabled = false;
            conditions.conditions[0].satisfied = false;
            // Loading brings back active state, position, rotation, collider size, enabled and
            // isTrigger, and Load on the asset brings back its conditions.
            ComponentSaver.Load("Door", door);
            ComponentSaver.Load("Door", conditions);

            Assert.True(door.activeSelf);
            Assert.Equal(new Vector3(1, 2, 3), door.transform.position);
            Assert.Equal(Quaternion.Euler(0, 90, 0), door.transform.rotation);
            Assert.Equal(new Vector3(2, 2, 2), box.size);
            Assert.True(box.enabled && box.isTrigger);
            Assert.True(conditions.conditions[0].satisfied);

            var plain = new GameObject("Plain");
            ComponentSaver.Save("Plain", plain);
            BoxCollider added = plain.AddComponent<BoxCollider>();
            ComponentSaver.Load("Plain", plain);
            // A component added after the save is removed on load, and the removal only shows
            // after a frame.
            PlayerLoop.RunFrames(1);
            Assert.True(added == null);
        }

        [Fact]
        public void SGetAllComponentLoadKeySkipsAMissingSave()
        {
            Build("Crate", go => go.AddComponent<BoxCollider>().gameObject.AddComponent<SGetAllComponent>());
            // F9 asks for a load with no save in place, and the load is expected to log and go on.
            Input.PressKey(KeyCode.F9);
            PlayerLoop.RunFrames(3);
            Assert.Contains("Log: LoadComponent", Log);
        }
    }
}
