using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DriveStartup.Versioning;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.Versioning.Exceptions;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation;
using Version = DRAVEVIO.DriveStartup.Versioning.Version;

namespace DRAVEVIO.DS.DriveStartup.Core.Packages.Validation
{
    /// <summary>
    /// Default application configuration validator.
    /// </summary>
    public abstract class DefaultPackageValidator : IPackageValidator
    {
        /// <summary>
        /// Constructor of <see cref="DefaultPackageValidator"/>.
        /// </summary>
        protected DefaultPackageValidator(IVersioningService versioningService, IFileSystem fileSystem)
        {
            this.FileSystem = fileSystem;
            this.VersionIncompatibilities = new List<VersionIncompatibility>();
            this.VersioningService = versioningService;
        }

        /// <summary>
        /// File system access.
        /// </summary>
        protected IFileSystem FileSystem { get; }

        /// <summary>
        /// A list of reported version incompatibilities.
        /// </summary>
        protected List<VersionIncompatibility> VersionIncompatibilities { get; }

        /// <summary>
        /// Versioning access.
        /// </summary>
        protected IVersioningService VersioningService { get; }

        /// <summary>
        /// Checks the validity of application configuration after it has been packaged.
        /// </summary>
        /// <param name="package">A package to validate. Cannot be null.</param>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is null.</exception>
        /// <exception cref="FileNotFoundException">One of the required files was not found.</exception>
        /// <exception cref="WrongPackageTypeConstructionException">The type of inherit package is not supported.</exception>
        /// <exception cref="WizardCoreIncompatibilityException">The <paramref name="package"/> cannot be used with the current version of the Core.</exception>
        /// <exception cref="FileVersionIncompatibilityException">Some files are not compatible with the current state of the Core.</exception>
        /// <exception cref="InvalidPackageException">The package is not a valid DriveStartup package</exception>
        public virtual bool Validate(DriveStartupPackage package)
        {
            if (package == null)
                throw new ArgumentNullException(nameof(package));

            ConfigurationFile stepsDefinition = package.StepsDefinition;

            // A package without a steps definition is not a supported package type. This check
            // comes before any version or file checks.
            if (stepsDefinition == null)
                throw new WrongPackageTypeConstructionException();

            // The engine check comes before any file access, so a package needing a newer Core
            // fails without touching the disk. For example, a minimum of 2.1 against an installed
            // 2.0 throws here.
            Version minimalSupportedCoreVersion = Version.FromString(package.ApplicationConfiguration.MinimalSupportedCoreVersion);

            if (minimalSupportedCoreVersion > this.VersioningService.ActualWizardCoreVersion)
                throw new WizardCoreIncompatibilityException(this.VersioningService.ActualWizardCoreVersion,
                    minimalSupportedCoreVersion);

            // Existence is checked first so a missing file surfaces as FileNotFoundException
            // before any version is read from it.
            this.CheckApplicationConfigurationFilesExistance(package.ApplicationConfiguration);
            // The results are appended to the shared list, which the constructor creates once.
            // Entries from earlier calls on the same instance are cleared first, so only this
            // package counts toward the check below.
            this.VersionIncompatibilities.Clear();
            this.VersionIncompatibilities.AddRange(CheckConfigurationFilesVersion(package.ApplicationConfiguration.StepsDefinitions));

            // The version loop skips files without a required version, so this is the only place
            // an empty required version on the steps definition is rejected. It runs after the
            // version checks, so broken versioning in any file is reported first.
            if (string.IsNullOrEmpty(stepsDefinition.RequiredVersion))
                throw new InvalidPackageException(stepsDefinition.Path + ": the required version of Core is missing");

            // This is thrown only after all files have been examined, carrying every
            // incompatibility found.
            if (this.VersionIncompatibilities.Count > 0)
                throw new FileVersionIncompatibilityException(this.VersionIncompatibilities);

            return true;
        }

        /// <summary>
        /// Checks the existance of configuration files described in application configuration.
        /// </summary>
        /// <param name="packageApplicationConfiguration">Description of packaged application files.</param>
        /// <exception cref="FileNotFoundException">One of the required files was not found.</exception>
        protected virtual void CheckApplicationConfigurationFilesExistance(ApplicationConfiguration packageApplicationConfiguration)
        {
            this.CheckConfigurationFilesExistance(packageApplicationConfiguration.StepsDefinitions);
        }

        /// <summary>
        /// Checks the existance of configuration files described in a application configuration.
        /// </summary>
        /// <param name="files">Configuration files descriptions.</param>
        /// <exception cref="FileNotFoundException">One of the required files was not found.</exception>
        protected void CheckConfigurationFilesExistance(IEnumerable<ConfigurationFile> files)
        {
            foreach (ConfigurationFile file in files)
            {
                // The first missing file stops the check, so only that file is named in the
                // exception.
                ExecuteCheckingFileExistance(file.FullPath);
            }
        }

        /// <summary>
        /// Checks the version of configuration files described in a application configuration.
        /// </summary>
        /// <param name="configurationFiles">Configuration files descriptions.</param>
        /// <exception cref="VersioningNotSupportedException">One of the file descriptions is not supported by versioning service.</exception>
        /// <exception cref="VersioningException">One of the configuration file description is broken.</exception>
        protected IEnumerable<VersionIncompatibility> CheckConfigurationFilesVersion(IEnumerable<ConfigurationFile> configurationFiles)
        {
            // This is an iterator, so nothing here runs until the result is enumerated. The
            // caller's AddRange forces it, and any exception below is raised at that point.
            foreach (ConfigurationFile configurationFile in configurationFiles)
            {
                // Files that declare no required version are not version-checked and produce no
                // incompatibility.
                if (string.IsNullOrEmpty(configurationFile.RequiredVersion))
                    continue;

                // The versioning handler is looked up by the package-relative Path, but the
                // version is read from FullPath.
                IVersioning versioning = this.VersioningService.GetVersioning(configurationFile.Path);

                if (versioning == null)
                {
                    throw new VersioningNotSupportedException($"Version not supported for the file configuration {configurationFile.Path}");
                }

                string fileVersion = versioning.GetVersion(configurationFile.FullPath);

                if (string.IsNullOrEmpty(fileVersion))
                {
                    throw new VersioningException($"Configuration file {configurationFile.FullPath}: " +
                        "Version not found");
                }

                Version packageFileVersion = Version.FromString(configurationFile.RequiredVersion);

                // A mismatch is collected rather than thrown, so every incompatible file is
                // reported together. A missing handler or unreadable version still aborts the
                // whole enumeration.
                if (Version.FromString(fileVersion).IsCompatibleWith(packageFileVersion))
                    continue;

                yield return new VersionIncompatibility(configurationFile.Path, fileVersion,
                    packageFileVersion.ToString());
            }
        }

        /// <summary>
        /// Checks the existance of a configuration file.
        /// </summary>
        /// <param name="filePath">A path to a configuration file to check.</param>
        /// <exception cref="FileNotFoundException">One of the required files was not found.</exception>
        private void ExecuteCheckingFileExistance(string filePath)
        {
            // Files with no path are treated as optional and skipped rather than reported missing.
            if (string.IsNullOrEmpty(filePath))
                return;

            // This goes through the injected file system abstraction, so the check can run against
            // a substitute file system.
            if (!this.FileSystem.File.Exists(filePath))
                throw new FileNotFoundException($"The file {filePath} is missing");
        }
    }
}
