/*
 * Loads the firmware update wizard template from a zip archive under the application's public
 * documents folder. The constructor fixes the archive path once. LoadTemplate opens that file
 * through the stream provider and passes the stream to the wizard configuration provider, which
 * Dispose later disposes. A missing file or a Stream.Null stream yields WizardConfiguration.Empty.
 */
namespace Core.CustomWizard.Providers
{
    using Core.CustomWizard.Interfaces;
    using Core.CustomWizard.Models;
    using Core.Lib.Interface;
    using System;
    using System.IO;
    using System.IO.Abstractions;
    using System.Linq;

    public class FirmwareUpdateWizardConfigurationProvider : IFirmwareUpdateWizardConfigurationProvider, IDisposable
    {
        private readonly string _filePath;
        private readonly string _wizardFolderPath;
        private bool _disposed;
        private IFileStreamProvider _fileStreamProvider;
        private IFileSystem _fileSystem;
        private IWizardConfigurationProvider _wizardConfigurationProvider;


        public FirmwareUpdateWizardConfigurationProvider(
        IFileSystem fileSystem,
        IApplicationFoldersProvider applicationFoldersProvider,
        IWizardConfigurationProvider wizardConfigurationProvider,
        IFileStreamProvider fileStreamProvider)
        {
            _fileStreamProvider = fileStreamProvider;
            _wizardFolderPath = "FirmwareUpdate";
            var path = fileSystem.Path;
            var applicationPublicDocumentsPath = applicationFoldersProvider.PublicDocumentsComposer;
            // For a documents path of Docs this gives Docs\FirmwareUpdate, which LoadTemplate
            // treats as a single file, not a folder.
            _filePath = path.Combine(applicationPublicDocumentsPath, _wizardFolderPath);
            _fileSystem = fileSystem;
            _wizardConfigurationProvider = wizardConfigurationProvider;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public WizardConfiguration LoadTemplate()
        {
            if (!_fileSystem.File.Exists(_filePath))
            {
                return WizardConfiguration.Empty;
            }
            var fileStream = _fileStreamProvider.Load(_filePath);

            // This is a reference comparison, so only the Stream.Null instance counts as empty; a
            // zero-length stream still goes to LoadFromZip.
            if (fileStream == Stream.Null)
            {
                return WizardConfiguration.Empty;
            }

            var wizardConfigurations = _wizardConfigurationProvider.LoadFromZip(fileStream);

            // Only the first configuration is used; if the archive yields none, the default value
            // is returned rather than Empty.
            return wizardConfigurations.FirstOrDefault();

        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            // The provider is disposed only when disposing is true, and _disposed makes repeat
            // calls do nothing.
            if (disposing && _wizardConfigurationProvider != null)
            {
                _wizardConfigurationProvider.Dispose();
                _wizardConfigurationProvider = null;
            }

            _disposed = true;
        }

    }
}
