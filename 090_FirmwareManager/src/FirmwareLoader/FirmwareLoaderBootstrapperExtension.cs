/*
 * Registers the firmware loader's view models, model and summary text provider with the Unity
 * container when the Prism bootstrapper initializes. Each RegisterType call maps an interface to
 * its class without a lifetime manager, so Unity creates a new instance every time the interface
 * is resolved.
 */
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    ///   Provides the ability to execute actions which must be performed during
    ///   boostrapper initialization.
    /// </summary>
    public class FirmwareLoaderBootstrapperExtension : UnityBootstrapperExtension
    {
        protected override void Initialize()
        {
            // The base extension is initialized first, before the types are added to its
            // container.
            base.Initialize();

            Container.RegisterType<IPackageSelectorViewModel, PackageSelectorViewModel>();
            Container.RegisterType<IUploadingProcessViewModel, UploadingProcessViewModel>();

            Container.RegisterType<IPackageSelectorModel, PackageSelectorModel>();

            Container.RegisterType<IFirmwareMetadataViewModel, FirmwareMetadataViewModel>();
            Container.RegisterType<IPackageDetailsViewModel, PackageDetailsViewModel>();
            Container.RegisterType<IPackageSoftwareSetsViewModel, PackageSoftwareSetsViewModel>();
            Container.RegisterType<IPackageFileSelectorViewModel, PackageFileSelectorViewModel>();
            Container.RegisterType<ICompatibilityInfoViewModel, CompatibilityInfoViewModel>();
            Container.RegisterType<ISummaryViewModel, SummaryViewModel>();
            // The summary view model and its text provider are registered separately, so the
            // container can supply the provider to any class that asks for it.
            Container.RegisterType<ISummaryTextsProvider, SummaryTextsProvider>();
        }
    }
}
