/*
 * Turns an element-type enum value into display text: the two float kinds get localized text from
 * Language.Get by numeric key, and every other value gets its enum name.
 */
using Raltalin.NChartLib;
using UffTool.UffSections;

namespace UffTool.UffSections
{
    internal static class Extensions
    {
        /// <summary>
        /// Returns given longtype of an DataEntry.
        /// </summary>
        internal static string GetTypeName(this eElementType et)
        {
            switch (et)
            {
                case eElementType.CScaleFloat:
                    return Language.Get(6156);

                case eElementType.CLimitFloat:
                    return Language.Get(6184);

                // Any other value, including a number with no named member, falls back to
                // Enum.ToString, which gives the member name or the number itself.
                default:
                    return et.ToString();
            }
        }
    }
}
