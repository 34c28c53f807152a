using Raltalin.NChartLib;

namespace UffTool
{
    /// <summary>
    /// Labels of the tree view, looked up by their language tag.
    /// </summary>
    internal static class Commons
    {
        internal static string LanguageTag(int tag)
        {
            return Language.Get(tag);
        }
    }
}
