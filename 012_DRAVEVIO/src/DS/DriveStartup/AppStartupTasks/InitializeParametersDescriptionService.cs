/*
 * Builds a parameter source and a description provider for each drive package version that carries
 * parameters description files, at startup and again whenever the package set changes. Execute
 * runs one build and then listens to the package service's PropertyChanged. Each rebuild clears
 * both factories and removes the export-file language sources, then registers fresh entries per
 * package version. Dispose releases both factories, unsubscribes and drops every reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Services.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DS.DriveStartup.Core.Parameters;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
	[ExecutionOrder(Order = 4)]
	public class InitializeParametersDescriptionService : IStartupTask, IDisposable
	{
		/// <summary>
		/// Supplies the packages to scan and raises the change notification that triggers a
		/// rebuild.
		/// </summary>
		private IPackageManagementService _packageManagementService;
        private DriveDefaultLanguageChangedEvent _driveDefaultLanguageChangedEvent;
        private ParametersDescriptionProviderFactory _parametersDescriptionProviderFactory;
        private ParametersSourceFactory _parametersSourceFactory;
        private IExportFileFormatRecognizer _exportFileFormatRecognizer;
        private IDriveLanguageService _driveLanguageService;

        protected bool IsDisposed { get; private set; }

        public InitializeParametersDescriptionService(IPackageManagementService packageManagementService,
            ParametersDescriptionProviderFactory parametersDescriptionProviderFactory,
            ParametersSourceFactory parametersSourceFactory,
            IExportFileFormatRecognizer exportFileFormatRecognizer,
            IDriveLanguageService driveLanguageService,
            DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent)
		{
			_packageManagementService = packageManagementService;
            _parametersDescriptionProviderFactory = parametersDescriptionProviderFactory;
            _parametersSourceFactory = parametersSourceFactory;
            _exportFileFormatRecognizer = exportFileFormatRecognizer;
            _driveLanguageService = driveLanguageService;
            _driveDefaultLanguageChangedEvent = driveDefaultLanguageChangedEvent;
		}

		public void Execute()
		{
            InitializeParameterService();

            // Removing the handler before adding it keeps a repeated Execute from attaching it
            // twice, which would rebuild twice per change.
            _packageManagementService.PropertyChanged -= PackageManagementServicePropertyChanged;
            _packageManagementService.PropertyChanged += PackageManagementServicePropertyChanged;
        }

        private void PackageManagementServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the package collection triggers a rebuild. Other property
            // notifications are ignored.
            if (e.PropertyName == nameof(IPackageManagementService.PackagesByStepDefinition))
            {
                InitializeParameterService();
            }
        }

        private void RemoveParametersExportLanguageSources()
        {
            // The matching sources are copied to a list first, so the removals happen after
            // enumeration rather than during it.
            foreach (var parametersExportFileLanguageSource in _driveLanguageService.ListLangaugeSources().Where(s => s is ParametersExportFileDriveLanguagesSource).ToList())
            {
                _driveLanguageService.RemoveLangaugeSource(parametersExportFileLanguageSource);
            }
        }

        private void CleanUpFactories()
        {
            _parametersDescriptionProviderFactory.Cleanup();
        }

        private void CleanUpParameterSources()
        {
            _parametersSourceFactory.Cleanup();
        }

        private void InitializeParameterService()
        {
            // Everything registered by an earlier build is cleared before re-registering, so a
            // package that left the set keeps no entries.
            CleanUpFactories();
            RemoveParametersExportLanguageSources();
            CleanUpParameterSources();

			// Packages that are not DriveStartupPackage are skipped. The list snapshot keeps the
			// loop independent of later changes to the collection.
			foreach (var drivePackage in _packageManagementService.PackagesByStepDefinition.OfType<DriveStartupPackage>().ToList())
			{
                var parametersDescriptions = new List<string>();

                // An `as` cast turns any description that is not a ConfigurationFile into null,
                // which is then dropped. For example, three software packages with a file, no file
                // and an empty path yield one path.
                var exportDescriptions = drivePackage.SoftwarePackages
                    .Select(sw => sw.ParametersDescription as ConfigurationFile)
                    .Where(desc => desc != null);

                parametersDescriptions.AddRange(exportDescriptions
                    .Where(desc => !string.IsNullOrEmpty(desc.FullPath))
                    .Select(desc => desc.FullPath));

                // A package with no usable path gets no registrations at all.
                if (!parametersDescriptions.Any())
                {
                    continue;
                }

                // The format is recognized from the first path only, and the same source then
                // loads every path. A null result skips the package, while a non-null object that
                // is not an IParameterSource throws on the cast.
                var parameterSource = (IParameterSource)_exportFileFormatRecognizer.RecognizeFileFormat(parametersDescriptions.FirstOrDefault());
                if (parameterSource == null)
                {
                    continue;
                }

                ((IParameterLoader)parameterSource).Load(string.Join(DRAVEVIO.DriveStartup.Properties.Resources.exportFileDelimiter, parametersDescriptions.ToArray()));

                // The source, already loaded from all paths joined by the resource delimiter, is
                // keyed by package version in both factories.
                _parametersDescriptionProviderFactory.Register(drivePackage.Version, new ParametersDescriptionProvider(parameterSource, _driveLanguageService, _driveDefaultLanguageChangedEvent));
                _parametersSourceFactory.Register(drivePackage.Version, parameterSource);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            // Only the explicit Dispose path releases anything. A call with false returns without
            // setting IsDisposed.
            if (!disposing)
            {
                return;
            }

            _parametersDescriptionProviderFactory?.Dispose();
            _parametersDescriptionProviderFactory = null;

            _parametersSourceFactory?.Dispose();
            _parametersSourceFactory = null;

            // Unsubscribing stops the package service from holding this instance and from
            // triggering rebuilds against the now-null factories.
            if (_packageManagementService != null)
            {
                _packageManagementService.PropertyChanged -= PackageManagementServicePropertyChanged;
            }
			_packageManagementService = null;

            _driveDefaultLanguageChangedEvent = null;
            _driveLanguageService = null;
            _exportFileFormatRecognizer = null;

            IsDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
