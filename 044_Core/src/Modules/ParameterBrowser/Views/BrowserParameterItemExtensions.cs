using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser.Views
{
    internal static class BrowserParameterItemExtensions
    {
        /// <summary>
        /// A row without an item counts as null.
        /// </summary>
        public static bool IsNull(this BrowserParameterItem item) => item == null;
    }
}
