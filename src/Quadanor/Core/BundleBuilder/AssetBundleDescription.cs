/*
 * Serializable record that describes one asset bundle. SetBundleID builds BundleID from the naming
 * fields.
 */
using System;

namespace Quadanor.Core.BundleBuilder
{
    /// <summary>
    /// Holds information about single asset bundle, hence the description
    /// </summary>
    [Serializable]
    public class AssetBundleDescription
    {
        /// <summary>
        /// Format is:
        /// com.{CompanyName}.{ProjectName}.{Platform}.{Quality}.{BundleName}
        /// </summary>
        public string BundleID;
        public string BundleName;
        public string CompanyName;
        public string ProjectName;
        public string ProjectVersion;
        public string Platform;
        public string GraphicsQuality;
        public int BundleVersion;

        public void SetBundleID()
        {
            // For example, Studio, Game, Android, High and Levels give
            // com.studio.game.android.high.levels. ProjectVersion and BundleVersion are not part
            // of the ID.
            BundleID = string.Format("com.{0}.{1}.{2}.{3}.{4}",
                CompanyName, ProjectName, Platform, GraphicsQuality,
                BundleName).ToLower();
        }
    }
}
