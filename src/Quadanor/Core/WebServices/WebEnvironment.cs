using UnityEngine;

namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// Where the game's web hosts are. The one in use is loaded from Resources/WebEnvironment.
    /// </summary>
    [CreateAssetMenu(menuName = "Quadanor/WebEnvironment")]
    public class WebEnvironment : ScriptableObject
    {
        public enum Host
        {
            CDN
        }

        public const string ResourcePath = "WebEnvironment";

        /// <summary>
        /// Base address of the CDN that serves the asset bundles.
        /// </summary>
        public string CDN;

        public static WebEnvironment Active
        {
            get { return Resources.Load<WebEnvironment>(ResourcePath); }
        }

        /// <summary>
        /// The host's base address without a trailing slash.
        /// </summary>
        public string GetActiveHostUrl(Host host)
        {
            return CDN.TrimEnd('/');
        }
    }
}
