using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Creators;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.Packaging;
using System;
using System.IO.Abstractions;
using System.Xml.Serialization;

namespace DRAVEVIO.DS.DriveStartup.Core.Packages.Construction.Creators
{
    /// <summary>
    /// A service that creates commissioning drive startup packages.
    /// </summary>
    public class CommissioningPackageCreator : DriveStartupPackageCreator
    {
        /// <summary>
        /// Runs after the package is read from its file and overwrites any mode stored there, so
        /// every package built by this creator is tagged as commissioning.
        /// </summary>
        protected override void PostDeserializationPackgeInitialization(DriveStartupPackage package) =>
            package.Mode = DRAVEVIO.Model.DriveStartupMode.Commissioning;

        /// <summary>
        /// Enabled only while the current mode is commissioning; this relies on the mode having
        /// been set in post-deserialization initialization first.
        /// </summary>
        protected override void SetPackageAvailability(DriveStartupPackage package) =>
            package.Enabled = this.Get<IDriveStartupModeProvider>().GetCurrentMode().Equals(package.Mode);
    }

    /// <summary>
    /// A service that creates production drive startup packages.
    /// </summary>
    public class ProductionPackageCreator : DriveStartupPackageCreator
    {
        /// <summary>
        /// Tags every package from this creator as production, overwriting any deserialized mode.
        /// </summary>
        protected override void PostDeserializationPackgeInitialization(DriveStartupPackage package) =>
            package.Mode = DRAVEVIO.Model.DriveStartupMode.Production;

        /// <summary>
        /// Enabled only while the application runs in production mode.
        /// </summary>
        protected override void SetPackageAvailability(DriveStartupPackage package) =>
            package.Enabled = this.Get<IDriveStartupModeProvider>().GetCurrentMode().Equals(package.Mode);
    }
}
