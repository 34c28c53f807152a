/*
 * Turns a package file into a fully prepared DriveStartupPackage: it validates the file's form,
 * builds the object, resolves every referenced file path against the package's own path, validates
 * the result, then stamps file versions and attaches software information. The base class does the
 * validating, path-resolving and versioning work. This class decides which files of the
 * application configuration and of each software package go through those steps. ConstructPackage
 * is the only entry point, and it runs the helpers in a fixed order.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.Versioning;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.Formal;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Creators;
#region NoModel
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
#endregion

namespace DRAVEVIO.DS.DriveStartup.Core.Packages.Construction.Strategies
{
    // ReSharper disable once UnusedMember.Global
    public abstract class SoftwarePackageConstructionStrategy : DriveStartupPackageConstructionStrategy
    {
        /// <summary>
        /// Builds the package object from the file path; ConstructPackage casts its result to
        /// DriveStartupPackage.
        /// </summary>
        private readonly PackageCreator _packageCreator;
        #region NoModel
        /// <summary>
        /// Used only while versioning, to look up the software information for each software
        /// package's Version.
        /// </summary>
        private readonly ISoftwareInfoProvider _softwareInfoProvider;
        #endregion

        /// <summary>
        /// The file system, both validators and the versioning service go to the base class; only
        /// the creator and the info provider are kept here.
        /// </summary>
        protected SoftwarePackageConstructionStrategy(IFileSystem fileSystem, PackageCreator packageCreator, IPackageFormalValidator formalValidator,
            IPackageValidator packageValidator, ISoftwareInfoProvider softwareInfoProvider, IVersioningService versioningService)
            : base(fileSystem, formalValidator, packageValidator, versioningService)
        {
            _packageCreator = packageCreator;
            _softwareInfoProvider = softwareInfoProvider;
        }
        
        public override DriveStartupPackage ConstructPackage(string filePath)
        {
            // The formal check runs on the raw file before anything is built.
            PerformFormalValidation(filePath);
            // The cast throws if the creator returns an object that is not a DriveStartupPackage.
            var package = (DriveStartupPackage)_packageCreator.BuildPackage(filePath);
            
            SetApplicationConfigurationFilesFullPaths(package.ApplicationConfiguration, package.Path);
            
            #region NoModel

            // Paths are resolved before PerformPackageValidation, so validation sees full paths,
            // not ones relative to the package.
            SetSoftwarePackagesFilesFullPaths(package.SoftwarePackages, package.Path);
            PerformPackageValidation(package);
            #endregion
            
            // Versions are set only after the package has passed validation.
            SetPackageFilesVersion(package);
            
            return package;
        }
        
        protected override void SetApplicationConfigurationFilesFullPaths(ApplicationConfiguration applicationConfiguration, string packagePath)
        {
            // The base resolves its own files first; the lines below add scripts, reports and the
            // commissioning manual.
            base.SetApplicationConfigurationFilesFullPaths(applicationConfiguration, packagePath);
            #region NoModel
            
            SetConfigurationFileFullPath(applicationConfiguration.Scripts, packagePath);
            SetConfigurationFileFullPath(applicationConfiguration.Reports, packagePath);
            // The single manual is wrapped in a one-element array because the helper takes a
            // collection.
            SetConfigurationFileFullPath(new[]
            {
                applicationConfiguration.CommissioningManual
            }, packagePath);
            #endregion
        }
        
        #region NoModel

        /// <summary>
        /// Each software package's three single files and its manuals are resolved against the root
        /// path of the package that contains it. An empty sequence changes nothing.
        /// </summary>
        private void SetSoftwarePackagesFilesFullPaths(IEnumerable<SoftwarePackage> packages, string packagePath)
        {
            foreach (var package in packages)
            {
                SetConfigurationFileFullPath(new[]
                {
                    package.ConfigParam
                }, packagePath);
                SetConfigurationFileFullPath(new[]
                {
                    package.ParamInfo
                }, packagePath);
                SetConfigurationFileFullPath(new[]
                {
                    package.ParametersDescription
                }, packagePath);
                SetConfigurationFileFullPath(package.Manuals, packagePath);
            }
        }
        #endregion

        private void SetPackageFilesVersion(DriveStartupPackage package)
        {
            SetConfigurationFilesVersion(package.ApplicationConfiguration.StepsDefinitions);
            #region NoModel
            
            SetConfigurationFilesVersion(package.ApplicationConfiguration.Scripts);
            SetConfigurationFilesVersion(package.ApplicationConfiguration.Reports);
            SetConfigurationFilesVersion(new[]
            {
                package.ApplicationConfiguration.CommissioningManual
            });

            foreach (var softwarePackage in package.SoftwarePackages)
            {
                var softwareInfo = _softwareInfoProvider.GetSoftware(softwarePackage.Version);
                // Any existing Info is replaced by the provider's result for that version.
                softwarePackage.Info = softwareInfo;

                // The loading package is optional and is skipped when null. Its path is resolved
                // here, after validation, rather than in SetSoftwarePackagesFilesFullPaths.
                if (softwarePackage.LoadingPackage != null)
                {
                    softwarePackage.LoadingPackage.InitializeFullPath(package.Path);
                }

                // These are the same four file groups whose paths were resolved earlier, now
                // versioned in the same order.
                SetConfigurationFilesVersion(new[]
                {
                    softwarePackage.ConfigParam
                });
                SetConfigurationFilesVersion(new[]
                {
                    softwarePackage.ParamInfo
                });
                SetConfigurationFilesVersion(new[]
                {
                    softwarePackage.ParametersDescription
                });
                SetConfigurationFilesVersion(softwarePackage.Manuals);
            }
            #endregion
        }
    }
}
