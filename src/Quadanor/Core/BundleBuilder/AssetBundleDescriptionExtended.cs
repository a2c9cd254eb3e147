using System;

namespace Quadanor.Core.BundleBuilder
{

    /// <summary>
    /// Holds information about particular asset from an Assets folder
    /// One asset bundle corresponds to one and only file in Assets folder
    /// </summary>
    [Serializable]
    public class AssetBundleDescriptionExtended : AssetBundleDescription
    {
        /// <summary>
        /// Absolute path of the asset in a file system
        /// </summary>
        public string AssetAbsolutePath;
        /// <summary>
        /// Path releative to Assets folder
        /// </summary>
        public string AssetDatabasePath;
        /// <summary>
        /// Whether this asset bundle should be built in next run
        /// </summary>
        public bool Selected;
    }
}
