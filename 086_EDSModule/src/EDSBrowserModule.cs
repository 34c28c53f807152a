/*
 * Prism module that sets up the EDS export feature. Initialize registers the exporter factory,
 * then builds and initializes the export view model. CanClose and ShutDown pass through to that
 * view model once it exists.
 */
namespace EDSModule
{
   using Core;
   using Core.Lib.BaseClass;
   using EDSExporter;
   using Microsoft.Practices.Prism.Modularity;
   using Microsoft.Practices.Prism.Regions;
   using Unity;
   using View;
   using ViewModel;

   [Module(ModuleName = "EDSBrowserModule")]
   [ModuleDependency("RepositoryModule")]
   [ModuleDependency("DriveNavigationProModule")]
   [ModuleDependency("MenubarModule")]
   [ModuleDependency("WindowManagerModule")]
   public class EDSBrowserModule : ModuleBase
   {
      private EdsExportViewModel edsExportViewModel;

      private readonly IUnityContainer unityContainer;

      public EDSBrowserModule(IUnityContainer unityContainer)
         : base(unityContainer, "EDSBrowserModule")
      {
         this.unityContainer = unityContainer;
      }

      public override bool CanClose()
      {
         // Before Initialize has run there is no view model, so closing is allowed.
         return edsExportViewModel?.CanClose() ?? true;
      }

      public override void Initialize()
      {
         // This is registered before the resolve below so that anything built there can get an
         // IExporterFactory from the container.
         unityContainer.RegisterType<IExporterFactory, ExporterFactory>();

         edsExportViewModel = unityContainer.Resolve<EdsExportViewModel>();
         edsExportViewModel.ModuleName = ModuleName;
         edsExportViewModel.Initialize();
      }

      public override void ShutDown()
      {
         edsExportViewModel?.ShutDown();
      }
   }
}
