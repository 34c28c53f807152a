/*
 * Hands print requests to a view model, whether they arrive as published PrintRequestEvent
 * messages or as direct LaunchPrint calls. Initialize subscribes to the event, then resolves and
 * initializes the view model, and ShutDown drops the subscription before base shutdown.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Printing.View;
using Printing.ViewModel;

namespace Printing
{
    [ModuleDependency("MenubarModule")]
    [ModuleDependency("RepositoryModule")]
    [ModuleDependency("WindowManagerModule")]
    [Module(ModuleName = "PrintingModule")]
    public partial class PrintingModule : ModuleBase, IPrintModule
    {
        public override void Initialize()
        {
            // The subscription comes before the view model is resolved, so a request arriving in
            // between reaches OnPrintRequest with a null view model and is dropped.
            this.TheEventAggregator.GetEvent<PrintRequestEvent>().Subscribe(this.OnPrintRequest);

            // Use Unity to Resolve the ViewModel.
            this.viewModel = this.TheContainer.Resolve<PrintingModuleViewModel>();
            this.viewModel.ModuleName = this.ModuleName;
            this.viewModel.Initialize();
        }

        /// <summary>
        /// Returns true only when a view model was there to take the request, and false with
        /// nothing launched before Initialize has run.
        /// </summary>
        public bool LaunchPrint(PrintingInvokeArgs args)
        {
            bool isBusy = false;
            if (this.viewModel != null)
            {
                this.viewModel.LaunchPrint(args);
                isBusy = true;
            }
            return isBusy;
        }

        public override void ShutDown()
        {
            if (this.TheEventAggregator != null)
            {
                this.TheEventAggregator.GetEvent<PrintRequestEvent>().Unsubscribe(this.OnPrintRequest);
            }
            base.ShutDown();
        }

        private void OnPrintRequest(PrintingInvokeArgs args)
        {
            if (this.viewModel == null)
            {
                return;
            }
            this.viewModel.LaunchPrint(args);
        }
    }
}
