using ActiproSoftware.Windows.Controls.Docking;
using Core.ViewModels;
using System;
using System.Windows;
using System.Windows.Media;

namespace Core.Modules.WindowManager
{
    /// <summary>
    /// Represents a document window with additional functionality.
    /// </summary>
    public class ExtendedDocumentWindow : DocumentWindow
    {
        /// <summary>
        /// Gets or sets the unique identifier for the window.
        /// </summary>
        public Guid WindowId { get; set; }

        /// <summary>
        /// Gets or sets the background color of the tab.
        /// </summary>
        public SolidColorBrush TabBackColor { get; set; }
    }
}
