/*
 * Tests the pop-up manager through its templates, one inactive panel for Information and one for
 * Warning. The first test drives Show directly and steps the player loop to check which panel is
 * active, how its alpha changes over time, how a repeat show restarts it, and what is logged for a
 * missing template. The second test goes through a ShowPopUpReaction that reads texts from a
 * localization table, gated by the GameBot's isLoad flag.
 */
using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Localization;
using Quadanor.Core.Saver;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.PopUps
{
    public class PopUpTests : GameTest
    {
        /// <summary>The pop-up manager with a template per type: an inactive panel with title, description, icon and a layout group.</summary>
        static PopUpManager Manager()
        {
            // Each template's CanvasGroup carries the fade, and its child Text and Image nodes
            // receive the title, description and icon.
            PopUpContainer Template(string name, PopUpType type)
            {
                GameObject panel = Scenes.Node(name, null, typeof(RectTransform), typeof(CanvasGroup), typeof(VerticalLayoutGroup));
                // Templates start inactive, so the assertion that the Information panel stays off
                // shows that Show activates only the matching type.
                panel.SetActive(false);
                return new PopUpContainer
                {
                    Object = panel, CanvasGroup = panel.GetComponent<CanvasGroup>(), Type = type,
                    Title = Scenes.Node("Title", panel.transform, typeof(Text)).GetComponent<Text>(),
                    Description = Scenes.Node("Description", panel.transform, typeof(Text)).GetComponent<Text>(),
                    Icon = Scenes.Node("Icon", panel.transform, typeof(Image)).GetComponent<Image>(),
                    LayoutGroups = new List<HorizontalOrVerticalLayoutGroup> { panel.GetComponent<VerticalLayoutGroup>() },
                };
            }
            // Container order matters: index 0 is Information and index 1 is Warning, and both
            // tests index Containers this way.
            return Build("PopUps", go => go.AddComponent<PopUpManager>().Containers = new List<PopUpContainer>
            {
                Template("Information", PopUpType.Information), Template("Warning", PopUpType.Warning),
            }).GetComponent<PopUpManager>();
        }

        [Fact]
        public void PopUpFadesInHoldsAndFadesOutAndARepeatStartsOver()
        {
            PopUpManager manager = Manager();
            PopUpContainer warning = manager.Containers[1];
            var icon = new Sprite();
            // The padded title and the trailing newline in the description are expected back
            // trimmed as "Careful" and "Hot".
            manager.Show(PopUpType.Warning, "  Careful ", "Hot\n", icon, 2f);
            Assert.True(warning.Object.activeSelf);
            Assert.False(manager.Containers[0].Object.activeSelf);
            Assert.Equal(("Careful", "Hot"), (warning.Title.text, warning.Description.text));
            Assert.Same(icon, warning.Icon.sprite);
            Assert.Equal(0f, warning.CanvasGroup.alpha);

            // Half a second in, the alpha must lie between 0.4 and 0.6. Three seconds after the
            // show it must be fully 1.
            PlayerLoop.RunSeconds(0.5f);
            Assert.InRange(warning.CanvasGroup.alpha, 0.4f, 0.6f);
            PlayerLoop.RunSeconds(2.5f);
            Assert.Equal(1f, warning.CanvasGroup.alpha);
            // A show of the same type while it is still up resets the alpha to 0 and replaces the
            // title. This call passes no time.
            manager.Show(PopUpType.Warning, "Again", "Still hot");
            Assert.Equal(0f, warning.CanvasGroup.alpha);
            Assert.Equal("Again", warning.Title.text);

            // 4.5 s after the repeat the alpha is back in the middle range on the way down, and
            // 0.6 s later the panel is inactive.
            PlayerLoop.RunSeconds(4.5f);
            Assert.InRange(warning.CanvasGroup.alpha, 0.4f, 0.6f);
            PlayerLoop.RunSeconds(0.6f);
            Assert.False(warning.Object.activeSelf);

            // With the Information template removed, Show must log the message rather than throw,
            // since a throw would fail the test.
            manager.Containers.RemoveAt(0);
            manager.Show(PopUpType.Information, "Note", "");
            Assert.Contains("Log: No template for selected pop up type.", Log);
        }

        [Fact]
        public void PopUpReactionShowsWrappedLocalizedTextsUnlessASaveReplays()
        {
            PopUpManager manager = Manager();
            var table = Asset<ScriptableLocalization>("Texts");
            // Both languages get the same lines, so the expected texts hold whichever language is
            // selected.
            string lines = "{\"line\":[\"0_Locked\",\"1_The door is locked from the other side\"]}";
            table.AddLanguages(new[] { lines, lines });
            ReactionCollection reactions = Scenes.Reactions(Asset<ShowPopUpReaction>("Locked", r =>
            {
                r.Type = PopUpType.Information;
                // Only the description ID is set. The expected title is entry 0's "Locked".
                r.LanguageTitle = r.LanguageDescription = table;
                r.IDLanguageDescription = 1;
                r.Time = 1f;
            }));
            // The bot is built with isLoad on, and one frame runs before the first React so the
            // bot has woken.
            GameBot bot = Build("Bot", go => go.AddComponent<GameBot>().isLoad = true).GetComponent<GameBot>();
            PlayerLoop.RunFrames(1);

            // While isLoad is true the reaction shows nothing, even after two frames.
            reactions.React();
            PlayerLoop.RunFrames(2);
            Assert.False(manager.Containers[0].Object.activeSelf);

            bot.isLoad = false;
            reactions.React();
            PlayerLoop.RunFrames(2);
            Assert.True(manager.Containers[0].Object.activeSelf);
            Assert.Equal("Locked", manager.Containers[0].Title.text);
            // The 38-character description comes back with a line break in place of the space
            // after "locked".
            Assert.Equal("The door is locked\nfrom the other side", manager.Containers[0].Description.text);
        }
    }
}
