using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Exports;
using DRAVEVIO.DriveStartup.Utils.Processes;

namespace DRAVEVIO.StepDesigner.Core
{
    public partial class ConfigpkgTranslationsExporter
    {
        /// <summary>
        /// All three dependencies go straight to the base class, and this part keeps none of its
        /// own.
        /// </summary>
        public ConfigpkgTranslationsExporter(IProcessStarterFactory processStarterFactory, IFileSystem fileSystem, IDSLoggerManager loggerManager)
            : base(processStarterFactory, fileSystem, loggerManager)
        {
        }
    }
}
