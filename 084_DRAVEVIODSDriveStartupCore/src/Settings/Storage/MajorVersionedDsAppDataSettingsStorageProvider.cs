/*
 * Builds the settings storage folder path for one major version of a named working assembly. It
 * takes the base path from the product storage provider, looks up the assembly through the
 * assembly info provider, and appends a folder name formatted with that assembly's major version.
 * The settings provider resolves its settings file inside this folder, so changing the version
 * part changes where settings are read and written.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using DRAVEVIO.Configuration.Settings.Storage;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DS.DriveStartup.Core.Settings.Storage
{
    /// <summary>
    /// Provides <see cref="IVersionedProductAppDataSettingsStorageProvider"/>
    /// implementation for the DriveStartup application.
    /// </summary>
    public partial class MajorVersionedDsAppDataSettingsStorageProvider : IVersionedProductAppDataSettingsStorageProvider
    {
        private readonly IAssemblyInfoProvider                     _assemblyInfoProvider;
        private readonly IProductAppDataSettingsStorageProvider    _dsAppDataSettingsStorageProvider;
        private readonly IFileSystem                               _fileSystem;

        /// <summary>
        /// Initializes a new instance of the <see cref="MajorVersionedDsAppDataSettingsStorageProvider"/>
        /// class.
        /// </summary>
        /// <param name="fileSystem">The IFileSystem</param>
        /// <param name="dsAppDataSettingsStorageProvider">The application
        /// specific <see cref="IProductAppDataSettingsStorageProvider"/> dependency.</param>
        /// <param name="assemblyInfoProvider">An implementation of the <see cref="IAssemblyInfoProvider"/>
        /// interface dependency.</param>
        public MajorVersionedDsAppDataSettingsStorageProvider(IFileSystem fileSystem, IProductAppDataSettingsStorageProvider dsAppDataSettingsStorageProvider, IAssemblyInfoProvider assemblyInfoProvider)
        {
            _fileSystem                       = fileSystem;
            _dsAppDataSettingsStorageProvider = dsAppDataSettingsStorageProvider;
            _assemblyInfoProvider = assemblyInfoProvider;
        }

        /// <inheritdoc />
        public string GetVersionedAppDataSettingsStoragePath()
        {
            var appDataSettingsStoragePath = _dsAppDataSettingsStorageProvider.GetAppDataSettingsStoragePath();
            var workingVersionAssemblyInfo = _assemblyInfoProvider.GetAssemblyByName(AssemblyNames.DriveStartupWork);
            // A missing assembly has no fallback folder, so the lookup failure is raised rather
            // than returning the unversioned base path.
            if (workingVersionAssemblyInfo == null)
            {
                // The settings provider calls this from its constructor outside its try block, so
                // this exception stops that provider from being constructed.
                throw new ApplicationException(string.Format(ErrorMessages.AssemblyNotFound,
                                                             AssemblyNames.DriveStartupWork));
            }

            // Only Major is used: version 3.2.1 passes 3 to the folder name format, so every 3.x
            // build shares one folder while 4.0 gets a new one.
            var assemblyVersion = workingVersionAssemblyInfo.GetName().Version;
            return _fileSystem.Path.Combine(appDataSettingsStoragePath,
                                            string.Format(AppDataSettingsStorageFolderName, assemblyVersion.Major));
        }
    }
}
