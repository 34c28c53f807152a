/*
 * Extends the WPF menu item with three plain settable properties: GroupName, MenuOrdinal and
 * TheXPath.
 */
using System.Windows.Controls;

namespace Core.Modules.Menubar.View
{
    public class ExtentedMenuItem : MenuItem
    {
        #region Properties

        public string GroupName { get; set; }

        public int MenuOrdinal { get; set; }

        public string TheXPath { get; set; }

        #endregion
    }
}
