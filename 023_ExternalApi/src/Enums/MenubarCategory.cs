/*
 * Menu bar categories that entries are added under.
 */
using System.Diagnostics.CodeAnalysis;

namespace ExternalApi.Enums
{
    [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
    public enum MenubarCategory
    {
        File,
        FileNew,
        FileOpen,
        /// <summary>
        /// The explicit 4 leaves 3 unused, and the members after it take 5 to 8.
        /// </summary>
        Tools = 4,
        Help,
        View,
        Edit,
        EditLanguage
    }
}
