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
        private readonly ITranslationIdProvider translationIdProvider;

        /// <summary>
        /// The process, file system and logger dependencies go to the base class; only the id
        /// provider is kept here.
        /// </summary>
        public ConfigpkgTranslationsImporter(ITranslationIdProvider translationIdProvider, IProcessStarterFactory processStarterFactory, IFileSystem fileSystem, IDSLoggerManager loggerManager)
            : base(processStarterFactory, fileSystem, loggerManager)
        {
            this.translationIdProvider = translationIdProvider;
        }
    }
}
