/*
 * Builds the full path of the firmware update package for an FSO module type, or returns an empty
 * string when there is none. A static map gives each known module type its package file name. That
 * name is combined with a fixed folder under the common application data folder, and the path is
 * returned only if the file exists there. File access goes through IFileSystem, so the file system
 * it uses can be swapped out.
 */
using Core.Lib.Interface;
using System.Collections.Generic;
using System.IO.Abstractions;

namespace FirmwareManager.FSO
{
    public class FsoUpdatePackagePathProvider : IFsoUpdatePackagePathProvider
    {
        protected internal const string fsoFirmwareUpdateFolder = "FsoFirmwareUpdate";
        private readonly IApplicationFoldersProvider applicationFoldersProvider;
        /// <summary>
        /// Shared by all instances; only Fso12 and Fso21 have entries, and any other module type
        /// gets no package.
        /// </summary>
        private readonly static Dictionary<FsoModuleType, string> map;
        private readonly IFileSystem fileSystem;
        private readonly ICustomLogger logger;

        static FsoUpdatePackagePathProvider()
        {
            map = new Dictionary<FsoModuleType, string>
            {
                { FsoModuleType.Fso12, "FSO12_PACKAGE_FILE_NAME" },
                { FsoModuleType.Fso21, "FSO21_PACKAGE_FILE_NAME" }
            };
        }

        public FsoUpdatePackagePathProvider(IFileSystem fileSystem, IApplicationFoldersProvider applicationFoldersProvider, ICustomLogger logger)
        {
            this.fileSystem = fileSystem;
            this.applicationFoldersProvider = applicationFoldersProvider;
            this.logger = logger;
        }
        public string GetPackageFilePath(FsoModuleType fsoType)
        {
            if(!map.TryGetValue(fsoType, out string packageFileName))
            {
                logger.Warn(string.Format(LogMessages.FsoMappingNotFound, fsoType));
                // An empty string is the only "no package" result here, so callers test for
                // emptiness rather than null.
                return string.Empty;
            }
            return GetPackageFilePath(packageFileName);
        }

        protected internal string GetPackageFilePath(string packageFileName)
        {
            if (string.IsNullOrEmpty(packageFileName)) { return string.Empty; }
            string folderPath =
                fileSystem.Path.Combine(applicationFoldersProvider.ComposerCommonApplicationData, fsoFirmwareUpdateFolder);
            string filePath = fileSystem.Path.Combine(folderPath, packageFileName);
            // An existing path is returned as is; a missing file also gives an empty string.
            if (!fileSystem.File.Exists(filePath)) { return string.Empty; }
            return filePath;
        }
    }
}
