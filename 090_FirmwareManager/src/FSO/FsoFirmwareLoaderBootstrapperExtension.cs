/*
 * Adds the FSO firmware loader's types to the Unity container when the Prism bootstrapper
 * extension is initialized. Each interface is mapped to one implementation: view models for the
 * reading, uploading, summary and information screens, then package reading, version parsing,
 * module type deduction, compatibility, file I/O, upload verification and diagnose events, then
 * work-handler steps and context. With no lifetime manager given, Unity creates a new instance
 * each time one of these interfaces is resolved, so none of these registrations shares state
 * between consumers.
 */
using FirmwareManager.Common;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;

namespace FirmwareManager.FSO
{
    public class FsoFirmwareLoaderBootstrapperExtension : UnityBootstrapperExtension
    {
        protected override void Initialize()
        {
            // Runs the base setup before the registrations below are added.
            base.Initialize();

            Container.RegisterType<IFsoDataReadingProgressViewModelProvider,
                FsoDataReadingProgressViewModelProvider>();
            Container.RegisterType<IBulletPointListViewModel, BulletPointListViewModel>();
            Container.RegisterType<IFsoReadingInformationViewModel, FsoReadingInformationViewModel>();
            Container.RegisterType<IFsoUploadingProcessViewModel, FsoUploadingProcessViewModel>();
            Container.RegisterType<IFsoFirmwareUploadSummaryViewModel, FsoFirmwareUploadSummaryViewModel>();
            Container.RegisterType<IFsoUpdateInformationViewModel, FsoUpdateInformationViewModel>();
            
            Container.RegisterType<IFsoUpdateModel, FsoUpdateModel>();
            Container.RegisterType<IFsoPackageReader, FsoPackageReader>();
            Container.RegisterType<IFlashScriptMapper, FlashScriptMapper>();
            Container.RegisterType<IFsoUpdatePackagePathProvider, FsoUpdatePackagePathProvider>();
            Container.RegisterType<IFsoFirmwareVersionProvider, FsoFirmwareVersionProvider>();
            Container.RegisterType<IFsoVersionInformationFileParser, FsoVersionInformationFileParser>();
            Container.RegisterType<IFsoModuleTypeDeducer, FsoModuleTypeDeducer>();
            Container.RegisterType<IFsoFirmwareUploaderConstraints, FsoFirmwareUploaderConstraints>();
            Container.RegisterType<IFsoUpdateCompatibilityProvider, FsoUpdateCompatibilityProvider>();
            Container.RegisterType<IFsoFirmwareUploaderProgressUpdater, FsoFirmwareUploaderProgressUpdater>();
            Container.RegisterType<IFsoFileWriter, FsoFileWriter>();
            Container.RegisterType<IFsoFileReader, FsoFileReader>();
            Container.RegisterType<IFsoFirmwareUploadVerifier, FsoFirmwareUploadVerifier>();
            // FsoFirmwareUploadVerifier receives this provider through its constructor, so this
            // registration is needed to resolve the verifier.
            Container.RegisterType<IFsoDiagnoseEventProvider, FsoDiagnoseEventProvider>();
            Container.RegisterType<IFsoFirmwareInfoViewModel, FsoFirmwareInfoViewModel>();
            
            Container.RegisterType<IDeterminateProgressViewModelProvider, DeterminateProgressViewModelProvider>();
            Container.RegisterType<IFsoWorkHandlerStepProvider, FsoWorkHandlerStepProvider>();
            // Because the context is transient too, each resolve gives a separate context; an
            // instance meant to be shared has to be passed along rather than resolved again.
            Container.RegisterType<IFsoWorkHandlerContext, FsoWorkHandlerContext>();
            // The compatibility view model comes from the FirmwareLoader namespace and not from
            // the FSO one.
            Container.RegisterType<IFsoCompatibilityInfoViewModel, FirmwareLoader.CompatibilityInfoViewModel>();
            Container.RegisterType<IFsoUpdateDriveSelector, FsoUpdateDriveSelector>();

            Container.RegisterType<IFsoLowestSupportedDriveFirmwareVersions, FsoLowestSupportedDriveFirmwareVersions>();
        }
    }
}
