namespace Quadanor.Riddlord.UI.Panels
{
    /// <summary>
    /// The panels PanelsController shows and stacks; None means no panel is on screen.
    /// </summary>
    public enum PanelType
    {
        None,
        Pause,
        Help,
        OptionsShort,
        OptionsDetailed,
        Rewards,
        Dialogue,
        MainMenu,
        CreateUser,
        SelectDifficulty,
        SelectLanguage,
        SelectUser
    }
}
