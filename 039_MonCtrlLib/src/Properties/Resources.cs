using System.Drawing;

namespace MonCtrlLib.Properties
{
    /// <summary>
    /// The library's images (not in the tree: each is null, and the buttons show no image) and the
    /// monitor file's headers and default configuration files.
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
        // The monitor file's first field, by edition: the two newest headers that MonitorControlPresenter.FileReading takes
        // (the ones after which it reads the bit names the writer writes), in the reader's order.
        internal static string MAGIC_FILE_HIDDENDATAHANDLING => "MPR_Composer6_V1";
        internal static string MAGIC_FILE_HIDDENDATAHANDLING_COMP => "MPR_Composer6_V2";
        // The configuration the monitor saves and reads back by itself, one file per edition, in the
        // configuration files' format (*.mon, as the settings dialog saves them).
        internal static string ConfigurationFileName => "MonitorConfiguration.mon";
        internal static string ConfigurationFileNamePro => "MonitorConfigurationPro.mon";
    }
}
