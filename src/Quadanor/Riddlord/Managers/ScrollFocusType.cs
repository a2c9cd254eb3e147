namespace Quadanor.Riddlord.Managers
{
    /// <summary>
    /// Where scroll and click input lands: on the UI, on the item preview, or on the scene.
    /// </summary>
    public enum ScrollFocusType
    {
        UI,
        Preview,
        Scene
    }
}
