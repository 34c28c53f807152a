using System;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Serialization;


namespace Core.Modules.WindowManager
{
        /// <summary>
        /// Document window with an identity and tab color added for the window manager.
        /// </summary>
        public class ExtendedDocumentWindow : DocumentWindow
        {
             /// <summary>
             /// Identifies the window independently of its title or position.
             /// </summary>
             public Guid WindowId { get; set; }
             
             public SolidColorBrush TabBackColor { get; set; }
        }
}
