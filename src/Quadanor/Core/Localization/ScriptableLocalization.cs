/*
 * Stores per-language line tables parsed from JSON, one metaLanguage per language string, and
 * looks up a line by ID in the current language. Each stored line carries its own ID as a prefix.
 */
using UnityEngine;
using Quadanor.Core.Settings;

namespace Quadanor.Core.Localization
{
    [System.Serializable]
    public class metaLanguage
    {
        public string[] line;
        
        public metaLanguage(int lineCount)
        {
            line = new string[lineCount];
        }

        public void addLine(int ID, string Line)
        {
            // For example, ID 3 with Start is stored as 3_Start, the form GetText splits apart.
            line[ID] = ID + "_" + Line;
        }
    }

    public class ScriptableLocalization : ScriptableObject
    {
        private string[] localizationLanguages;
        
        public metaLanguage defaultLanguage;
        public metaLanguage[] allLanguage;

        public void AddLanguages(string[] Languages)
        {
            localizationLanguages = Languages;
            allLanguage = new metaLanguage[localizationLanguages.Length];
            for (int count = 0; count < localizationLanguages.Length; count++)
            {
                allLanguage[count] = JsonUtility.FromJson<metaLanguage>(localizationLanguages[count]);
            }
            // Index 1 becomes the default, so Languages needs at least two entries or this throws.
            defaultLanguage = allLanguage[1];
        }

        public string GetText(int ID)
        {
            int curLangID = LanguageSettings.GetInstance().GetLangugeID();
            // Splits at the first '_' and keeps the rest, e.g. "3_Start" gives "Start".
            string[] parts = allLanguage[curLangID].line[ID].Split(new char[] { '_' }, 2);
            // The literal none marks an intentionally blank line.
            if (parts[1] == "none") parts[1] = string.Empty;
            return parts[1];
        }
    }
   
}
