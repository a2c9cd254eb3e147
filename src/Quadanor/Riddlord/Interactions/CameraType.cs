namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// Which camera looks at what is under the pointer: the scene's main camera or the UI camera of the
    /// preview.
    /// </summary>
    public enum CameraType
    {
        Scene,
        UI
    }
}
