/*
 * Holds shared steps for building drive startup packages: formal validation of the package file,
 * validation of the built package, and resolving and versioning configuration files against the
 * package folder. Subclasses call these protected helpers and may override the virtual ones.
 * SetConfigurationFilesVersion reads each file's FullPath, so SetConfigurationFileFullPath has to
 * run on the same files first, or versions are read from stale or empty paths.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;

using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Strategies;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.Formal;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Versioning;

namespace DRAVEVIO.DS.DriveStartup.Core.Packages.Construction.Strategies
{
    public abstract class DriveStartupPackageConstructionStrategy : PackageConstructionStrategy
    {
        private readonly IFileSystem _fileSystem;
        private readonly IPackageFormalValidator _formalValidator;
        private readonly IPackageValidator _packageValidator;
        private readonly IVersioningService _versioningService;

        protected DriveStartupPackageConstructionStrategy(
            IFileSystem fileSystem,
            IPackageFormalValidator formalValidator,
            IPackageValidator packageValidator,
            IVersioningService versioningService)
        {
            _fileSystem = fileSystem;
            _formalValidator = formalValidator;
            _packageValidator = packageValidator;
            _versioningService = versioningService;
        }

        protected virtual void PerformFormalValidation(string filePath)
        {
            _formalValidator.ValidateFile(filePath);
        }

        protected virtual void PerformPackageValidation(DriveStartupPackage package)
        {
            _packageValidator.Validate(package);
        }

        /// <summary>
        /// By default only step definitions get full paths; Cast throws InvalidCastException if an
        /// element is not a ConfigurationFile.
        /// </summary>
        protected virtual void SetApplicationConfigurationFilesFullPaths(ApplicationConfiguration applicationConfiguration,
            string packagePath)
        {
            SetConfigurationFileFullPath(applicationConfiguration.StepsDefinitions.Cast<DRAVEVIO.DriveStartup.WizardEngine.Packaging.ConfigurationFile>(), packagePath);
        }

        protected void SetConfigurationFileFullPath(IEnumerable<DRAVEVIO.DriveStartup.WizardEngine.Packaging.ConfigurationFile> configurationFiles, string packagePath)
        {
            foreach (var configurationFile in configurationFiles)
            {
                // Entries with a null or empty Path are skipped and keep their old FullPath; for
                // example Path "steps\a.xml" under package path "C:\pkg" becomes
                // "C:\pkg\steps\a.xml".
                if (!string.IsNullOrEmpty(configurationFile.Path))
                {
                    configurationFile.FullPath = _fileSystem.Path.Combine(packagePath, configurationFile.Path);
                }
            }
        }

        protected void SetConfigurationFilesVersion(IEnumerable<DRAVEVIO.DriveStartup.WizardEngine.Packaging.ConfigurationFile> configurationFiles)
        {
            foreach (var configurationFile in configurationFiles)
            {
                if (!string.IsNullOrEmpty(configurationFile.Path))
                {
                    // The versioning handler is chosen from the relative Path, but the version is
                    // read from FullPath; files with no matching handler keep their existing
                    // Version.
                    var versioning = _versioningService.GetVersioning(configurationFile.Path);
                    if (versioning != null)
                    {
                        configurationFile.Version = versioning.GetVersion(configurationFile.FullPath);
                    }
                }
            }
        }
    }
}
