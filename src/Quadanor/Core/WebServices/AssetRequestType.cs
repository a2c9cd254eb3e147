namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// What a request fetches: None keeps the raw bytes, the others are read into their asset.
    /// </summary>
    public enum AssetRequestType
    {
        None,
        Texture,
        AudioClip,
        AssetBundle
    }
}
