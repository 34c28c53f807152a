using System.Drawing;

namespace MonCtrlLib.Properties
{
    /// <summary>
    /// The library's images. They are not in the tree: each is null, and the buttons show no image.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Zoom => null;
        internal static Bitmap ChangeDrive => null;
        internal static Bitmap ChangeDrive_16x16 => null;
        internal static Bitmap AlignSignals => null;
        internal static Bitmap Align2 => null;
        internal static Bitmap AutoScale => null;
        internal static Bitmap auto => null;
        internal static Bitmap AutoScaleInactive => null;
        internal static Bitmap AutoScaleOn => null;
        internal static Bitmap AutoScaleOff => null;
        // The chart's drag cursor (a .cur file's bytes), absent like the images.
        internal static byte[] cursor_pan => null;
    }
}
