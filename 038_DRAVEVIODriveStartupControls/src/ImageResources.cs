namespace DRAVEVIO.DriveStartup.Controls
{
    using DRAVEVIO.DriveStartup.Controls.Properties;
    using System.Drawing;

    /// <summary>
    /// Image Resource Accessed by the Drive Startup project.
    /// </summary>
    static internal class ImageResources
    {
        /// <summary>
        /// The Drive Image.
        /// </summary>
        internal static readonly Image Drive;
        /// <summary>
        /// The Folder Image.
        /// </summary>
        internal static readonly Image Folder;
        /// <summary>
        /// The Disabled Folder Image.
        /// </summary>
        internal static readonly Image FolderDisabled;
        /// <summary>
        /// The Parameter Image.
        /// </summary>
        internal static readonly Image Parameter;

        /// <summary>
        /// Initializes static members of the <see cref="ImageResources"/> class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ImageResources()
        {
            // Runs once on first access to the class; the field names differ from the resource
            // names they read.
            Drive = Resources.AmcBoard;
            Folder = Resources.FolderClosed;
            FolderDisabled = Resources.FolderClosedDisabled;
            // These images are shared static instances, so callers must not dispose them.
            Parameter = Resources.Parameter;
        }
    }
}
