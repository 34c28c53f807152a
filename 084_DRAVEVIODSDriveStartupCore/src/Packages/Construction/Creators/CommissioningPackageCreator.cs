/*
 * Reads a drive startup package file as XML into a mode-specific package type, assigns that
 * package its mode, and enables it only when that mode equals the current one. The generic base
 * opens the file and deserializes it. Each subclass fixes the mode and decides availability,
 * asking the container for the mode provider on every check. Availability compares package.Mode,
 * so it is only meaningful once the mode-setting step has run.
 */
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Creators;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.Packaging;
using System;
using System.IO.Abstractions;
using System.Xml.Serialization;
using Autofac;
using DRAVEVIO.DriveStartup.Utils.Xml;

namespace DRAVEVIO.DS.DriveStartup.Core.Packages.Construction.Creators
{
    /// <summary>
    /// A service that creates commissioning drive startup packages.
    /// </summary>
    /// <summary>
    /// What the mode creators share: the package file read as XML into the mode's package type (whose steps
    /// definition is the mode's), and the container that gives them the current mode.
    /// </summary>
    public abstract class ModePackageCreator<TPackage> : DriveStartupPackageCreator where TPackage : DriveStartupPackage
    {
        private readonly IFileSystem fileSystem;
        /// <summary>
        /// The mode provider is resolved from this scope on each availability check, not at
        /// construction.
        /// </summary>
        private readonly ILifetimeScope scope;

        protected ModePackageCreator(IFileSystem fileSystem, IXmlIoManager xmlIoManager, ILifetimeScope scope)
            : base(fileSystem, xmlIoManager)
        {
            this.fileSystem = fileSystem;
            this.scope = scope;
        }

        /// <summary>
        /// Autofac's Resolve throws if T is not registered in the scope.
        /// </summary>
        protected T Get<T>() => scope.Resolve<T>();

        protected override DriveStartupPackage DeserializePackage(string packagePath)
        {
            // The using block closes the file even if deserialization throws.
            using (var stream = fileSystem.File.OpenRead(packagePath))
            {
                // The serializer is built for TPackage, so a file whose root does not match that
                // type makes Deserialize throw InvalidOperationException.
                return (DriveStartupPackage)new XmlSerializer(typeof(TPackage)).Deserialize(stream);
            }
        }
    }

    public class CommissioningPackageCreator : ModePackageCreator<DRAVEVIO.DriveStartup.Api.Packaging.CommissioningModePackage>
    {
        public CommissioningPackageCreator(IFileSystem fileSystem, IXmlIoManager xmlIoManager, ILifetimeScope scope)
            : base(fileSystem, xmlIoManager, scope)
        {
        }

        /// <summary>
        /// The mode is set whatever the file contained.
        /// </summary>
        protected override void PostDeserializationPackgeInitialization(DriveStartupPackage package) =>
            package.Mode = DRAVEVIO.Model.DriveStartupMode.Commissioning;

        /// <summary>
        /// For example, if the current mode is Production, this package gets Enabled = false.
        /// </summary>
        protected override void SetPackageAvailability(DriveStartupPackage package) =>
            package.Enabled = this.Get<IDriveStartupModeProvider>().GetCurrentMode().Equals(package.Mode);
    }

    /// <summary>
    /// A service that creates production drive startup packages.
    /// </summary>
    public class ProductionPackageCreator : ModePackageCreator<DRAVEVIO.DriveStartup.Core.Api.Packaging.ProductionModePackage>
    {
        public ProductionPackageCreator(IFileSystem fileSystem, IXmlIoManager xmlIoManager, ILifetimeScope scope)
            : base(fileSystem, xmlIoManager, scope)
        {
        }

        protected override void PostDeserializationPackgeInitialization(DriveStartupPackage package) =>
            package.Mode = DRAVEVIO.Model.DriveStartupMode.Production;

        /// <summary>
        /// Enabled is true only while the current mode is Production.
        /// </summary>
        protected override void SetPackageAvailability(DriveStartupPackage package) =>
            package.Enabled = this.Get<IDriveStartupModeProvider>().GetCurrentMode().Equals(package.Mode);
    }
}
