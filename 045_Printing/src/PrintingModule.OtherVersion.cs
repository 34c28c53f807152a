/*
 * Routes print requests to a view model resolved from the container, whether they come in as a
 * PrintRequestEvent on the global event aggregator or as a direct LaunchPrint call. Initialize
 * subscribes before it resolves the view model, and both entry points drop requests while the view
 * model is still null. ShutDown unsubscribes before the base shutdown runs.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Unity;
using Printing.ViewModel;

namespace Printing
{
    [Microsoft.Practices.Prism.Modularity.ModuleDependency("MenubarModule")]
    [Microsoft.Practices.Prism.Modularity.ModuleDependency("WindowManagerModule")]
    [Microsoft.Practices.Prism.Modularity.Module(ModuleName = "PrintingModule")]
	[Microsoft.Practices.Prism.Modularity.ModuleDependency("RepositoryModule")]
    public class PrintingModule : ModuleBase, IPrintModule
    {
        private PrintingModuleViewModel viewmodel;

        public override void Initialize()
        {
            this.globalEventAggregator.GetEvent<PrintRequestEvent>().Subscribe(PrintEvent);
            this.viewmodel = this.container.Resolve<PrintingModuleViewModel>();
            // The module's name is copied onto the view model before it initializes.
            this.viewmodel.ModuleName = this.ModuleName;
            this.viewmodel.Initialize();
        }

        public bool LaunchPrint(PrintingInvokeArgs args)
        {
            bool bret = false;

            // Returns false only when Initialize has not yet set the view model; true means the
            // request was handed on.
            if (null != this.viewmodel)
            {
                bret = true;
                this.viewmodel.LaunchPrint(args);
            }

            return (bret);
        }

        public override void ShutDown()
        {
            if (null != this.globalEventAggregator)
                globalEventAggregator.GetEvent<PrintRequestEvent>().Unsubscribe(PrintEvent);

            base.ShutDown();
        }

        private void PrintEvent(PrintingInvokeArgs o)
        {
            if (null == this.viewmodel)
                return;

            this.viewmodel.LaunchPrint(o);
        }
    }
}
