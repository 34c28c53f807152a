using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking;

namespace Core.Modules.WindowManager
{
    /// <summary>
    /// Provides an extension to the <see cref="DocumentWindow"/> class.
    /// Note: Documents (document windows) are the only windows that can be saved in the layout file.
    /// ToolWIndows are generated per session, thus cannot be saved.
    /// </summary>
    public partial class ExtentedActiveWindow : ActiproSoftware.Windows.Controls.Docking.DocumentWindow
    {
        /// <summary>
        /// Constructor for the active window.
        /// Creates an active <see cref="Window"/> from specified parameters.
        /// Includes the dockSite, the name of the window, 
        /// the window's tab header text, the window's tabheader icon image source, and the 
        /// window's content.
        /// </summary>
        /// <param name="dockSite"><see cref="ActiproSoftware.Windows.Controls.Docking.DockSite"/></param>
        /// <param name="name"><see cref="string"/></param>
        /// <param name="title"><see cref="string"/></param>
        /// <param name="imageSource"><see cref="ImageSource"/></param>
        /// <param name="content"><see cref="object"/></param>
        public ExtentedActiveWindow(DockSite dockSite, string name, string title,
            ImageSource imageSource, object content)
            : base(dockSite, name, title, imageSource, content)
        {
        }

        public ExtentedActiveWindow() 
        {
            // With no arguments no dock site is attached.
        }

        public ExtentedActiveWindow(DockSite dockSite)
            : base(dockSite)
        {
            // This overload attaches the given dock site but sets no name, title, icon or content.
        }

        #region Info properties
        //A string representing the unique id for this window.
        public Guid WindowId { get; set; }

        #endregion
    }
}
