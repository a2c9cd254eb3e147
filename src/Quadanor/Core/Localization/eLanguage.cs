namespace Quadanor.Core.Localization
{
    /// <summary>
    /// Interface languages, in the order of ScriptableLocalization.allLanguage.
    /// </summary>
    public enum eLanguage
    {
        English,
        Russian,
        German,
        French,
        Spanish,
        Italian,
        Сhinese,
        Japanese
    }
}
