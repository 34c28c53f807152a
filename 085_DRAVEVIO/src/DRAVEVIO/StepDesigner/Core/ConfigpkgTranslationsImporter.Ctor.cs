using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Exports;
using DRAVEVIO.DriveStartup.Utils.Processes;

namespace DRAVEVIO.StepDesigner.Core
{
    public partial class ConfigpkgTranslationsImporter
    {
        /// <summary>Parses the ids of the rows read back.</summary>
        private readonly ITranslationIdProvider l9UpA7Om0;

        public ConfigpkgTranslationsImporter(ITranslationIdProvider translationIdProvider, IProcessStarterFactory processStarterFactory, IFileSystem fileSystem, IDSLoggerManager loggerManager)
            : base(processStarterFactory, fileSystem, loggerManager)
        {
            l9UpA7Om0 = translationIdProvider;
        }
    }
}
