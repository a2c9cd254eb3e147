using System;

namespace Quadanor.Core.Tools
{
    public static class Path
    {
        /// <summary>
        /// Path of the asset named after the type inside folder, e.g. (LanguageTable, "Data") gives
        /// "Data/LanguageTable.asset"; an empty folder gives the bare file name.
        /// </summary>
        public static string PathByType(Type type, string folder)
        {
            string file = type.Name + ".asset";
            return string.IsNullOrEmpty(folder) ? file : folder.TrimEnd('/') + "/" + file;
        }
    }
}
