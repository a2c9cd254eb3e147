/*
 * Tests for localization tables and LocalizationText. A table is filled with one JSON string per
 * language, and GetText reads the line for the current language from LanguageSettings. Labels
 * follow language changes only while active and catch up when enabled again.
 */
using Quadanor.Core.Localization;
using Quadanor.Core.Settings;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Core
{
    public class LocalizationTests : GameTest
    {
        [Fact]
        public void TextFollowsTheCurrentLanguageAndNoneIsEmpty()
        {
            // This language holds a single line that reads "none".
            var none = new metaLanguage(1);
            none.addLine(0, "none");
            var table = Asset<ScriptableLocalization>("Table");
            // The strings sit in language order: English, Russian, then the third language. Each
            // line carries an index prefix, and GetText returns the text without it.
            table.AddLanguages(new[] { "{\"line\":[\"0_Start_Game\"]}", "{\"line\":[\"0_Старт\"]}", JsonUtility.ToJson(none) });

            Assert.Equal("Start_Game", table.GetText(0));
            LanguageSettings.GetInstance().SetLanguage(eLanguage.Russian);
            Assert.Equal("Старт", table.GetText(0));
            LanguageSettings.GetInstance().SetLanguage(eLanguage.German);
            // German is the third language (ID 2), and its one line, "none", is expected to come
            // back as an empty string.
            Assert.Equal(string.Empty, table.GetText(0));
        }

        [Fact]
        public void LocalizationTextRefillsWhileEnabled()
        {
            // In this table, line n of language k reads "k:n".
            ScriptableLocalization table = SettingsTests.Table(3);
            Text text = null;
            GameObject label = Build("Label", go =>
            {
                text = go.AddComponent<Text>();
                var localized = go.AddComponent<LocalizationText>();
                localized.LocalizationObject = table;
                localized.IDLanguageTitle = 2;
            });
            Assert.Equal("0:2", text.text);

            LanguageSettings.GetInstance().SetLanguage(eLanguage.Spanish);
            Assert.Equal("4:2", text.text);

            label.SetActive(false);
            LanguageSettings.GetInstance().SetLanguage(eLanguage.Italian);
            // The label is inactive, so the change to Italian (index 5) leaves the old text.
            Assert.Equal("4:2", text.text);
            label.SetActive(true);
            // Enabling the label again refills it with the current language.
            Assert.Equal("5:2", text.text);
        }
    }
}
