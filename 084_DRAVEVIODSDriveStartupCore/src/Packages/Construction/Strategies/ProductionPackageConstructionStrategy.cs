/*
 * Defines the strategy for production-mode packages; it adds no behaviour and hands all its
 * dependencies to the software package base.
 */
using System.IO.Abstractions;

using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Creators;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.Formal;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Versioning;

namespace DRAVEVIO.DS.DriveStartup.Core.Packages.Construction.Strategies
{
    public class ProductionPackageConstructionStrategy : SoftwarePackageConstructionStrategy
    {
        /// <summary>
        /// The base takes the software info provider after the two validators, so arguments are
        /// reordered here; this type alone makes PackageConstructionStrategiesCollection file it
        /// under Production.
        /// </summary>
        public ProductionPackageConstructionStrategy(
            IFileSystem fileSystem,
            PackageCreator packageCreator,
            ISoftwareInfoProvider softwareInfoProvider,
            IPackageFormalValidator formalValidator,
            IPackageValidator packageValidator,
            IVersioningService versioningService)
            : base(fileSystem, packageCreator, formalValidator, packageValidator, softwareInfoProvider, versioningService) { }
    }
}
