namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// What a request fetches: None keeps the raw bytes, AssetBundle is read into its bundle.
    /// </summary>
    public enum AssetRequestType
    {
        None,
        AssetBundle
    }
}
