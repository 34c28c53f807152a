using System;
using ActiproSoftware.Windows.Controls.Docking;

namespace Core.Modules.WindowManager
{
    /// <summary>
    /// Describes a window added to the ViewWindowManager's list of windows.
    /// </summary>
    internal class ActiveWindow
    {
        /// <summary>
        /// Title, ModuleName and the state delegate start non-null, so callers can read them
        /// without null checks.
        /// </summary>
        public ActiveWindow()
        {
            // The default delegate yields an empty string, so a window with no state source still
            // serializes to an empty string.
            SerializedState = () => { return (string.Empty); };
            Title = string.Empty;
            ModuleName = string.Empty;
        }

        public Func<string> SerializedState { get; set; }

        /// <summary>
        /// Gets and sets the tab header string.
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// Gets and sets the module name tied to the window
        /// </summary>
        public String ModuleName { get; set; }

        /// <summary>
        /// Gets the id of the active window
        /// </summary>
        public Guid WindowId { get; set; }

        /// <summary>
        /// Left unset, this stays null; callers must check before invoking it with the window id.
        /// </summary>
        public Action<Guid> DisposeMethod { get; set; }
    }
}
