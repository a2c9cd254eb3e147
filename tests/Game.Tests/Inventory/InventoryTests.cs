/*
 * Exercises the Inventory's item lifecycle through reactions, and its saving of idols per profile.
 * The first test picks an item up, plays it into the scene, sees it come back when the camera
 * orbits to another object, and loses it, while Track logs every add and remove. The second adds
 * idols under different current profiles and reloads them with InitilizeItems to see which were
 * saved.
 */
using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.InventorySystem;
using Quadanor.Core.User;
using UnityEngine;
using Xunit;
using Inv = Quadanor.Riddlord.Inventory.Inventory;

namespace Game.Tests.Inventory
{
    public class InventoryTests : GameTest
    {
        readonly Scenes m_scenes = new Scenes();
        readonly List<string> m_events = new List<string>();

        /// <summary>
        /// Logs "+name" on each add and "-name" on each remove, so the final sequence shows every
        /// change in order.
        /// </summary>
        void Track(Inv inventory)
        {
            inventory.OnItemAdded.AddListener(item => m_events.Add("+" + item.name));
            inventory.OnItemRemoved.AddListener(item => m_events.Add("-" + item.name));
        }

        [Fact]
        public void ItemsArePickedUpPlayedReturnedWhenTheCameraLeavesAndLost()
        {
            m_scenes.BuildLocation();
            m_scenes.BuildUI();
            Inv inventory = m_scenes.Inventory;
            Track(inventory);
            inventory.InitializeItemsInPlayEvent();
            Item key = Scenes.NewItem("Key");
            GameObject keyInLock = Build("KeyInLock", go => { });
            ReactionCollection pickUp = Scenes.Reactions(Asset<PickedUpItemReaction>("PickUp", r => r.item = key));
            ReactionCollection play = Scenes.Reactions(Asset<PlayItemReaction>("Play", r => { r.item = key; r.itemObject = keyInLock; }));
            ReactionCollection lose = Scenes.Reactions(Asset<LostItemReaction>("Lose", r => r.item = key));
            PlayerLoop.RunFrames(1);

            // Picking up the same key twice leaves a single entry.
            pickUp.React();
            pickUp.React();
            PlayerLoop.RunFrames(1);
            Assert.Equal(new[] { key }, inventory.Items);
            // The key is set as the active item because playing it clears that field, which the
            // assertions below check.
            InventoryBase.Instance.activeItem = key;
            play.React();
            PlayerLoop.RunFrames(1);
            Assert.Empty(inventory.Items);
            Assert.Equal(new[] { key }, inventory.ItemsInPlay);
            Assert.Null(InventoryBase.Instance.activeItem);
            Assert.Same(keyInLock, key.ObjectInPlay);

            // Orbiting to another object returns the item in play: its scene object is hidden and
            // the key is back in Items.
            m_scenes.Shelf.ActivateThisOrbitCenter(0f);
            PlayerLoop.RunFrames(2);
            Assert.False(keyInLock.activeSelf);
            Assert.Equal(new[] { key }, inventory.Items);
            Assert.Empty(inventory.ItemsInPlay);

            lose.React();
            PlayerLoop.RunFrames(1);
            Assert.Empty(inventory.Items);
            // The sequence is picked up, played, returned, then lost.
            Assert.Equal(new[] { "+Key", "-Key", "+Key", "-Key" }, m_events);
            // Playing a key that is no longer held, then reloading Location_02, leaves nothing in
            // play.
            play.React();
            PlayerLoop.RunFrames(1);
            inventory.InitilizeItems(Quadanor.Riddlord.Managers.TransitionManager.Scenes.Location_02);
            Assert.Empty(inventory.ItemsInPlay);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void IdolsAreSavedToTheCurrentProfileAndReloaded()
        {
            m_scenes.BuildUI();
            Inv inventory = m_scenes.Inventory;
            var red = (Idol)Scenes.NewItem("RedIdol", Item.ItemType.Idol);
            var blue = (Idol)Scenes.NewItem("BlueIdol", Item.ItemType.Idol);
            // The idols are registered under Idols/<name>, so reloading can find them by name.
            Resources.Add("Idols/RedIdol", red);
            Resources.Add("Idols/BlueIdol", blue);
            Profile ann = ProfilesManager.CreateUser("Ann");
            Profile bob = ProfilesManager.CreateUser("Bob");

            // Blue is added before any profile is current.
            inventory.AddItem(blue);
            ProfilesManager.SetCurrentUser(ann);
            inventory.AddItem(red);
            // Ann's idol list shows blue then red, but only red comes back on reload. Blue, added
            // with no current user and then with false, was not saved.
            inventory.AddItem(blue, false);
            Assert.Equal(new[] { blue, red }, inventory.Idols);

            // Bob, who has saved nothing, reloads with no idols.
            ProfilesManager.SetCurrentUser(bob);
            inventory.InitilizeItems(Quadanor.Riddlord.Managers.TransitionManager.Scenes.Location_01);
            Assert.Empty(inventory.Idols);
            ProfilesManager.SetCurrentUser(ann);
            inventory.InitilizeItems(Quadanor.Riddlord.Managers.TransitionManager.Scenes.Location_01);
            Assert.Equal(new[] { red }, inventory.Idols);

            // RemoveAllIdols clears the saved idols as well, so the next reload finds none.
            Inv.RemoveAllIdols();
            inventory.InitilizeItems(Quadanor.Riddlord.Managers.TransitionManager.Scenes.Location_01);
            Assert.Empty(inventory.Idols);
            Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
        }
    }
}
