using System;

namespace Quadanor.Core
{
    public static class EnumExtensions
    {
        /// <summary>
        /// True when every bit of flag is set in value, e.g. (Location_01 | UI).Has(UI).
        /// </summary>
        public static bool Has<T>(this T value, T flag) where T : Enum
        {
            long bits = Convert.ToInt64(flag);
            return (Convert.ToInt64(value) & bits) == bits;
        }
    }
}
