/*
 * Loads configuration-parameter files from drive software packages into a shared InvparamLoader.
 * Configure walks every package and hands each of its software packages, with that package's board
 * type, to ProcessConfigParam. ProcessConfigParam skips packages that have no config parameter
 * file, shows a status message if a UI service is set, and then parses the file. Unconfigure
 * clears what the loader has collected.
 */
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Configuration.Invparam;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Packaging
{
    [ExecutionOrder(Order = 0)]
    public class ConfigParamConfigurator : IPackageConfigurable<PackageInformation>
    {
        private IUIService _uiService;
        private readonly InvparamLoader _invparamLoader;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigParamConfigurator(InvparamLoader invparamLoader)
        {
            _invparamLoader = invparamLoader;
        }

        public IUIService UIService
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _uiService;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _uiService = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Configure(IEnumerable<PackageInformation> packageInformation)
        {
            foreach (IPackage package in packageInformation.Select(p => p.Package)) {
                // The cast throws InvalidCastException if any package is not a
                // DriveStartupPackage, which stops the loop for all remaining packages.
                foreach (SoftwarePackage softwarePackage in ((DriveStartupPackage)package).SoftwarePackages) {
                    ProcessConfigParam (softwarePackage, softwarePackage.Info.BoardType);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unconfigure()
        {
            _invparamLoader.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessConfigParam (SoftwarePackage package, string boardType) {
            // Packages without a ConfigParam, or whose FullPath is null or empty, are skipped
            // silently, so the loader is never called with a missing file.
            if (package.ConfigParam == null) {
                return;
            }

            if (string.IsNullOrEmpty (package.ConfigParam.FullPath)) {
                return;
            }

            // The UI service is optional; when it is null only the status message is skipped and
            // the file is still parsed.
            if (UIService != null) {
                UIService.ShowStatus (string.Format (Translator.Translate (nameddecrypt.Splitter.XFxtGhbQ.mSlOxTxY(7227)), package.ConfigParam.Path));
            }

            // The board type from the package info and the RemoveEmptyColumns flag are passed
            // through unchanged.
            _invparamLoader.ParseFile (package.ConfigParam.FullPath, boardType, package.ConfigParam.RemoveEmptyColumns);
        }
    }
}
