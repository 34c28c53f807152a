using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
    /// <summary>
    /// Saves the Graphics state on construction and restores it on Dispose, so transforms or clips
    /// set inside a using block are undone at its end.
    /// </summary>
    internal class GraphicsStateSaver : IDisposable
    {
        /// <summary>
        /// Gets the <see cref="Graphics"/>
        /// </summary>
        public virtual Graphics Graphics { get; private set; }

        /// <summary>
        /// Gets the <see cref="Drawing2D.GraphicsState"/>
        /// </summary>
        public virtual GraphicsState State { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="graphics"><see cref="Graphics"/></param>
        public GraphicsStateSaver(Graphics graphics)
        {
            Graphics = graphics;
            State = graphics.Save();
        }

        public virtual void Dispose()
        {
            // Dispose has no guard, so a second call restores the same state again.
            Graphics.Restore(State);
        }
    }
}
