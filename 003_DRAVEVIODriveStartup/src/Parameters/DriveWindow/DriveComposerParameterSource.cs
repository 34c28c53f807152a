using System;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;

namespace DRAVEVIO.DriveStartup.Parameters.DriveWindow
{
    /// <summary>
    /// Source for DriveComposer exports
    /// </summary>
    [UrlSelector(typeof(DriveComposerFileUrlSelector), "DriveComposer Parameters Backup")]
    public class DriveComposerParametersSource : ParametersSourceAdapter
    {
        public DriveComposerParametersSource(DriveComposerExportReader reader) : base(reader)
        {
        }

        /// <summary>
        /// Gets or sets the software info provider
        /// </summary>
        public ISoftwareInfoProvider SoftwareInfoProvider
        {
            get
            {
                // The cast requires ParametersProvider to be a DriveComposerExportReader. Any
                // other provider makes this getter throw InvalidCastException.
                return ((DriveComposerExportReader)ParametersProvider).SoftwareInfoProvider;
            }
            set
            {
                ((DriveComposerExportReader)ParametersProvider).SoftwareInfoProvider = value;
            }
        }

        /// <summary>
        /// Loads parameters from the specified url
        /// </summary>
        /// <param name="url"></param>
        public override void Load(string url)
        {
            // Each semicolon-separated segment is loaded as its own file. Empty segments are kept,
            // so a trailing or doubled semicolon passes an empty path to the reader.
            string[] paths = url.Split(';');
            // Files are loaded in order into the same reader, and a failure on one file stops the
            // loop, so any later files are not loaded.
            foreach (string path in paths)
            {
                ((DriveComposerExportReader)ParametersProvider).Load(path);
            }
        }
    }

/// <summary>
    /// Indicates an exception that occurred when reading a DriveComposer export file.
    /// </summary>
    public class DriveComposerExportReaderException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveComposerExportReaderException"/> class.
        /// </summary>
        /// <param name="filePath">The file path being read when the exception occurred.</param>
        public DriveComposerExportReaderException(string filePath)
            : base(string.Format(Properties.Resources.Parameters_ExceptionMessageDriveComposerExportReader, filePath))
        {
        }
    }

}
