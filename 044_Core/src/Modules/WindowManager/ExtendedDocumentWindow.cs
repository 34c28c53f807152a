using System;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking;

namespace Core.Modules.WindowManager
{
    /// <summary>
    /// Custom DocumentWindow class to hold additional UI elements
    /// </summary>
    public class ExtendedDocumentWindow : DocumentWindow
    {
        public ExtendedDocumentWindow(DockSite dockSite, string name, string title, ImageSource imageSource, object content)
            : base(dockSite, name, title, imageSource, content)
        {
        }

        /// <summary>
        /// Property for Window ID
        /// </summary>
        public Guid WindowId { get; set; }

        /// <summary>
        /// Property for TabBackColor
        /// </summary>
        public SolidColorBrush TabBackColor { get; set; }
    }
}
