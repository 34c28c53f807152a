using System;

namespace Core.Modules.WindowManager.View
{
    using System;

    /// <summary>
    /// Defines event args for window close event
    /// </summary>
    public class WindowEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowEventArgs"/> class.
        /// </summary>
        public WindowEventArgs()
        {
            // Title is set to an empty string so handlers of the close event never get null unless
            // a caller assigns null; WindowId stays Guid.Empty until set.
            this.Title = string.Empty;
        }

        /// <summary>
        /// Gets or sets Title of the window
        /// </summary>
        public string Title;
        
        /// <summary>
        /// Gets or sets WindowID 
        /// </summary>
        public Guid WindowId { get; set; }
    }
}
