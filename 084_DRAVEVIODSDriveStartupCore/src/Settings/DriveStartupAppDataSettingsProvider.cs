using System;
using System.IO;
using System.IO.Abstractions;
using System.Xml.Serialization;
using DRAVEVIO.DS.DriveStartup.Core.Api.Settings;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.Configuration.Settings.Storage;
using DRAVEVIO.Model;
using DRAVEVIO.Model.Settings;


namespace DRAVEVIO.DS.DriveStartup.Core.Settings
{
    /// <summary>
    /// Provides access to the application settings contained within xml file.
    /// </summary>
    public partial class DriveStartupAppDataSettingsProvider : IAppDataSettingsProvider
    {
        /// <summary>
        /// Static, so every instance of this provider in the process shares one lock, even though
        /// each instance holds its own cached settings.
        /// </summary>
        private static readonly object SettingsLock = new object();
        private readonly IFileSystem                                  _fileSystem;
        private readonly IDSLoggerManager                            _loggerManager;
        private readonly IVersionedProductAppDataSettingsStorageProvider _appDataSettingsStorageProvider;
        private readonly XmlSerializer                                _serializer;
        private readonly string                                       _settingsFilePath;
        private          bool                                         _settingsAreDirty;
        private          ApplicationSettings                          _settings;
        public string SettingsFilePath => _settingsFilePath;

        /// <summary>
        /// Creates the serializer once per instance, so saving and loading reuse it.
        /// </summary>
        private DriveStartupAppDataSettingsProvider(IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
            _serializer = new XmlSerializer(typeof(ApplicationSettings));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveStartupAppDataSettingsProvider"/> class.
        /// </summary>
        /// <param name="fileSystem">The IFileSystem</param>
        /// <param name="loggerManager">The <see cref="IDSLoggerManager"/> instance.</param>
        /// <param name="dsMajorVersionedAppDataSettingsStorageProvider">The Data settings storage provider scoped
        /// to the application major version.</param>
        public DriveStartupAppDataSettingsProvider(IFileSystem fileSystem, IDSLoggerManager loggerManager,
                                                   IVersionedProductAppDataSettingsStorageProvider
                                                       dsMajorVersionedAppDataSettingsStorageProvider)
            : this(loggerManager)
        {
            _fileSystem = fileSystem;
            _appDataSettingsStorageProvider = dsMajorVersionedAppDataSettingsStorageProvider;
            // The path is fixed at construction, and creating the folder happens here rather than
            // on first read or save.
            _settingsFilePath = GetSettingsFilePath();
        }

        /// <inheritdoc />
        public ApplicationSettings GetSettings()
        {
            lock (SettingsLock)
            {
                // The cache is reloaded from disk after any save. So the next read returns what
                // was written, with the DS2 entries dropped, not the object passed to
                // SaveSettings.
                if (_settingsAreDirty || _settings == null)
                {
                    _settings = DeserializeSettings(_settingsFilePath);
                    _settingsAreDirty = false;
                }
            }
            // Returned outside the lock: callers get the shared cached instance, and changes they
            // make to it are visible to other callers until the next reload.
            return _settings;
        }

        public void SaveSettings(ApplicationSettings settings)
        {
            lock (SettingsLock)
            {
                // FileMode.Create truncates an existing file, so an exception during serialization
                // leaves a partial or empty file. Dispose is then skipped, and the dirty flag is
                // not set.
                Stream stream = _fileSystem.File.Open(_settingsFilePath, FileMode.Create, FileAccess.Write);
                _serializer.Serialize(stream, settings);
                stream.Dispose();
                // Marks the cache stale instead of caching the saved object, so the next
                // GetSettings reads the file back.
                _settingsAreDirty = true;
            }
        }

        /// <summary>
        /// Gets path to Settings file.
        /// </summary>
        private string GetSettingsFilePath()
        {
            var appDataSettingsStoragePath = _appDataSettingsStorageProvider.GetVersionedAppDataSettingsStoragePath();
            var settingsFilePath = _fileSystem.Path.Combine(appDataSettingsStoragePath, AppDataSettingsFileName);
            try
            {
                // A failure to create the folder is only logged. The constructor still succeeds,
                // and later opens of the file may fail instead.
                if (!_fileSystem.Directory.Exists(appDataSettingsStoragePath))
                    _fileSystem.Directory.CreateDirectory(appDataSettingsStoragePath);
            }
            catch (Exception e)
            {
                _loggerManager.LogError(e);
            }
            return settingsFilePath;
        }

        private ApplicationSettings DeserializeSettings(string path)
        {
            // Fallback result: a missing or unreadable file yields fresh default settings instead
            // of an exception.
            ApplicationSettings settings = new ApplicationSettings();
            try
            {
                Stream stream = null;
                try
                {
                    stream = _fileSystem.File.Open(path, FileMode.Open, FileAccess.Read);
                    settings = (ApplicationSettings)_serializer.Deserialize(stream);
                }
                finally
                {
                    if (stream != null) stream.Dispose();
                }
                // Iterates backwards so that removing an item does not shift the indexes still to
                // be visited. For example, with three packages, removing index 2 leaves indexes 1
                // and 0 unchanged.
                for (int i = settings.InstalledPackages.Count - 1; i >= 0; i--)
                {
                    // Drops every package whose mode is DS2 each time the file is loaded. The file
                    // itself is left as it is until the next save.
                    if (settings.InstalledPackages[i].Mode.Equals(DriveStartupMode.DS2))
                    {
                        settings.InstalledPackages.Remove(settings.InstalledPackages[i]);
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // This is expected in the following scenarios 
                // - First time executing application with current version
                // - New version installed, settings file does not exist. 
                // - Interrupted application while saving app settings
                // - Settings file path is not found as storage drive not mapped.
            }
            catch (IOException)
            {
                // This is expected in the following scenarios 
                // - Installation or upgrade that has locked the file
                // - Storage drive has gone offline
            }
            catch (InvalidOperationException e)
            {
                // The settings file content could not be read as settings, so defaults are used.
                _loggerManager.LogError(e);
                settings = new ApplicationSettings();
            }
            return settings;
        }
    }
}
