/*
 * Registers the FSO firmware loader's interface-to-implementation mappings with the Unity
 * container when this bootstrapper extension initializes. None of the RegisterType calls passes a
 * lifetime manager, so Unity builds a new instance of the concrete type on every resolve. The
 * container fills constructor dependencies among these types from the same set of mappings.
 */
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;

namespace FirmwareManager.FSO
{
    public class FsoFirmwareLoaderBootstrapperExtension : UnityBootstrapperExtension
    {
        protected override void Initialize()
        {
            base.Initialize();

            // If an interface were registered again later in this list, the later mapping would
            // replace this one, because Unity keeps the last default registration for each type.
            Container.RegisterType<IFsoFirmwareInfoViewModel, FsoFirmwareInfoViewModel>();
            Container.RegisterType<IFsoFirmwareUploaderProgressUpdater, FsoFirmwareUploaderProgressUpdater>();
            Container.RegisterType<IFsoUpdatePackagePathProvider, FsoUpdatePackagePathProvider>();
            Container.RegisterType<IFsoFileReader, FsoFileReader>();
            Container.RegisterType<IFsoWorkHandlerStepProvider, FsoWorkHandlerStepProvider>();
            Container.RegisterType<IDeterminateProgressViewModelProvider, DeterminateProgressViewModelProvider>();
            Container.RegisterType<IFsoVersionInformationFileParser, FsoVersionInformationFileParser>();
            Container.RegisterType<IFsoUploadingProcessViewModel, FsoUploadingProcessViewModel>();
            Container.RegisterType<IFsoFirmwareVersionProvider, FsoFirmwareVersionProvider>();
            Container.RegisterType<IFsoModuleTypeDeducer, FsoModuleTypeDeducer>();
            Container.RegisterType<IFsoFirmwareUploadSummaryViewModel, FsoFirmwareUploadSummaryViewModel>();
            Container.RegisterType<IFsoUpdateCompatibilityProvider, FsoUpdateCompatibilityProvider>();
            // The bullet-point list view model comes from the Common namespace, so it is written
            // fully qualified, unlike the FSO-namespace types around it.
            Container.RegisterType<FirmwareManager.Common.IBulletPointListViewModel, FirmwareManager.Common.BulletPointListViewModel>();
            Container.RegisterType<IFsoFirmwareUploadVerifier, FsoFirmwareUploadVerifier>();
            Container.RegisterType<IFsoUpdateInformationViewModel, FsoUpdateInformationViewModel>();
            Container.RegisterType<IFsoFirmwareUploaderConstraints, FsoFirmwareUploaderConstraints>();
            Container.RegisterType<IFsoDataReadingProgressViewModelProvider, FsoDataReadingProgressViewModelProvider>();
            Container.RegisterType<IFsoReadingInformationViewModel, FsoReadingInformationViewModel>();
            Container.RegisterType<IFsoWorkHandlerContext, FsoWorkHandlerContext>();
            Container.RegisterType<IFsoFileWriter, FsoFileWriter>();
            Container.RegisterType<IFsoDiagnoseEventProvider, FsoDiagnoseEventProvider>();
            Container.RegisterType<IFsoPackageReader, FsoPackageReader>();
            Container.RegisterType<IFsoUpdateModel, FsoUpdateModel>();
            // IFlashScriptMapper has no Fso prefix but is registered the same way, with a new
            // instance built on each resolve.
            Container.RegisterType<IFlashScriptMapper, FlashScriptMapper>();
        }
    }
}
