// Stand-in for the maker's general library uneX.Hurricane (not to be had): flag tests on plain numbers.
using System;

namespace uneX.Hurricane.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// True when every bit of <paramref name="flag"/> is set in <paramref name="value"/>.
        /// </summary>
        public static bool HasEnumFlag(this int value, Enum flag)
        {
            var bits = Convert.ToInt64(flag);
            return (value & bits) == bits;
        }
    }
}
