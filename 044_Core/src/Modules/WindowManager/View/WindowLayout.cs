using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Core.Modules.WindowManager.View
{
    /// <summary>
    /// Window position and size settings for ActiproWindow
    /// </summary>
    public class WindowLayout
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowLayout" /> class.
        /// </summary>
        /// <param name="height">Height of the window</param>
        /// <param name="width">Width of the window</param>
        /// <param name="top">Top position of the window</param>
        /// <param name="left">Left position of the window</param>
        /// <param name="id">Identifies the window, based on its type, title or custom value used to identify window</param>
        public WindowLayout(double height, double width, double top, double left, string id = "")
        {
            // Values are stored as given, with no range check; a negative or zero size, or an
            // off-screen top and left, is kept and reaches whatever restores the window.
            this.Height = height;
            this.Width = width;
            this.Top = top;
            this.Left = left;
            // Id defaults to an empty string rather than null, so callers can compare it without a
            // null check.
            this.Id = id;
        }

        /// <summary>
        /// Gets the Id of the window, representing its type, title or custom value used to identify window
        /// </summary>
        /// <remarks>If not specified in constructor, Id will have an empty value</remarks>
        public string Id { get;  }

        /// <summary>
        /// Gets Height of the window
        /// </summary>
        public double Height { get; }

        /// <summary>
        /// Gets Left position of the window
        /// </summary>
        public double Left { get; }

        /// <summary>
        /// Gets Top position of the window
        /// </summary>
        public double Top { get; }

        /// <summary>
        /// Gets Width of the window
        /// </summary>
        public double Width { get; }
    }
}
