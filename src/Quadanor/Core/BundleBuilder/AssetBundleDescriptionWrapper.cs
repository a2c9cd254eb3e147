using System;
using System.Collections.Generic;

namespace Quadanor.Core.BundleBuilder
{

    /// <summary>
    /// This wraper is necessary in order to be able to parse *.json file using Unity API (JsonUtility)
    /// It can't handle root level arrays, and we have such requrement, so we have artificial wrapper
    /// out top level class that gets serialzied, and which holds the array of asset bundle descriptions
    /// </summary>
    [Serializable]
    public class AssetBundleDescriptionWrapper
    {
        public List<AssetBundleDescription> AssetBundleDescriptions;
    }

    /// <summary>
    /// Same wrapping for extended descriptions, since JsonUtility cannot read a root-level array of
    /// these either.
    /// </summary>
    [Serializable]
    public class AssetBundleDescriptionExtendedWrapper
    {
        public List<AssetBundleDescriptionExtended> AssetBundleDescriptions;
    }
}
