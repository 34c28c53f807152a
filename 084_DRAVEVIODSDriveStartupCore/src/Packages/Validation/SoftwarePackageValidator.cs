/*
 * Validates a drive startup package in stages, signalling failure by exception and returning true
 * only when every stage passes. It first runs the inherited checks, then resolves each software
 * package's version to a software description and requires one of them to match the package's
 * drive type. Next it checks that each software package's files exist, and collects version
 * incompatibilities from application configuration and software package files. All collected
 * incompatibilities are thrown together in one exception.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Properties;
using DRAVEVIO.DriveStartup.Versioning;
using DRAVEVIO.DriveStartup.Versioning.Exceptions;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DS.DriveStartup.Core.Packages.Validation
{
	/// <summary>
	/// Provides a mean to validate drive startup software packages.
	/// </summary>
	public class SoftwarePackageValidator : DefaultPackageValidator
	{
		/// <summary>
		/// Maps a software package version to its software description; a null result means that
		/// version is not declared.
		/// </summary>
		private readonly ISoftwareInfoProvider m_softwareInfoProvider;

		public SoftwarePackageValidator(IVersioningService versioningService, IFileSystem fileSystem, ISoftwareInfoProvider softwareInfoProvider)
			: base(versioningService, fileSystem)
		{
			m_softwareInfoProvider = softwareInfoProvider;
		}

		/// <summary>
		/// Validates a package.
		/// </summary>
		/// <param name="package">
		/// The package to validate.
		/// </param>
		/// <returns>
		/// True if the package is validated successfully; otherwise an exception is thrown.
		/// </returns>
		public override bool Validate(DriveStartupPackage package)
		{
			// The returned value is ignored because a failed base check throws rather than
			// returning false.
			base.Validate(package);

			var expectedSoftwares = new List<ISoftwareInfo>();
			SoftwarePackage[] softwarePackages;

			softwarePackages = package.SoftwarePackages;

			int i;

			for (i = 0; i < softwarePackages.Length; ++i)
			{
				var softwarePackage = softwarePackages[i];
				var software = m_softwareInfoProvider.GetSoftware(softwarePackage.Version);

				// Stops at the first undeclared version, so later software packages are not looked
				// up.
				if (software == null)
				{
					throw new MissingSoftwareTypeDeclarationException(string.Format(Resources.ErrorSoftwareTypeNotDefined, softwarePackage.Version));
				}

				expectedSoftwares.Add(software);
			}

			// Only one resolved description needs to match. For example, with descriptions for
			// drive types A and B and a package DriveType of B, the check passes. With no software
			// packages the count is zero and the check is skipped.
			if (expectedSoftwares.Count > 0 && !expectedSoftwares.Any(x => string.Equals(x.DriveType, package.DriveType)))
			{
				throw new InvalidPackageException(string.Format(Resources.ErrorInvalidPackage, package.DriveType));
			}

			softwarePackages = package.SoftwarePackages;

			for (i = 0; i < softwarePackages.Length; i++)
			{
				var softwarePackage = softwarePackages[i];

				// Single files are wrapped in one-element arrays so the same inherited check
				// serves both single files and collections.
				CheckConfigurationFilesExistance(new[] { softwarePackage.ConfigParam });

				CheckConfigurationFilesExistance(new[] { softwarePackage.ParamInfo });

				CheckConfigurationFilesExistance(softwarePackage.Manuals);

				CheckConfigurationFilesExistance(new[] { softwarePackage.ParametersDescription });
			}

			// Both helpers append to the shared list instead of throwing, so every incompatibility
			// is reported at once.
			CheckPackageApplicationConfigurationFilesVersion(package, VersionIncompatibilities);

			CheckPackageSoftwarePackages(package, VersionIncompatibilities);

			// Any entry in the inherited list triggers the exception, including entries added
			// before these two calls.
			if (VersionIncompatibilities.Count > 0)
			{
				throw new FileVersionIncompatibilityException(VersionIncompatibilities);
			}

			return true;
		}

		/// <summary>
		/// Checks application configuration files existance.
		/// </summary>
		/// <param name="packageApplicationConfiguration">
		/// The package application configuration.
		/// </param>
		protected override void CheckApplicationConfigurationFilesExistance(ApplicationConfiguration packageApplicationConfiguration)
		{
			// Runs the inherited existence checks first, then adds the reports, scripts and
			// commissioning manual.
			base.CheckApplicationConfigurationFilesExistance(packageApplicationConfiguration);

			CheckConfigurationFilesExistance(packageApplicationConfiguration.Reports);

			CheckConfigurationFilesExistance(packageApplicationConfiguration.Scripts);

			CheckConfigurationFilesExistance(new[] { packageApplicationConfiguration.CommissioningManual });
		}

		private void CheckPackageApplicationConfigurationFilesVersion(DriveStartupPackage package, List<VersionIncompatibility> versionIncompatibilities)
		{
			versionIncompatibilities.AddRange(CheckConfigurationFilesVersion(package.ApplicationConfiguration.Reports));
			versionIncompatibilities.AddRange(CheckConfigurationFilesVersion(package.ApplicationConfiguration.Scripts));
			versionIncompatibilities.AddRange(CheckConfigurationFilesVersion(package.ApplicationConfiguration.StepsDefinitions));
			versionIncompatibilities.AddRange(CheckConfigurationFilesVersion(new ConfigurationFile[] { package.ApplicationConfiguration.CommissioningManual }));
		}

		private void CheckPackageSoftwarePackages(DriveStartupPackage package, List<VersionIncompatibility> versionIncompatibilities)
		{
			// Checks the same four file groups as the existence loop in Validate, in the same
			// order.
			foreach (var softwarePackage in package.SoftwarePackages)
			{
				versionIncompatibilities.AddRange(CheckConfigurationFilesVersion(new ConfigurationFile[] { softwarePackage.ConfigParam }));
				versionIncompatibilities.AddRange(CheckConfigurationFilesVersion(new ConfigurationFile[] { softwarePackage.ParamInfo }));
				versionIncompatibilities.AddRange(CheckConfigurationFilesVersion(softwarePackage.Manuals));
				versionIncompatibilities.AddRange(CheckConfigurationFilesVersion(new ConfigurationFile[] { softwarePackage.ParametersDescription }));
			}
		}
	}
}
