/*
 * Declares the printing Prism module, which loads after its three listed dependencies; startup
 * resolves its view model from the Unity container, passes on the module name, then initializes
 * it.
 */
using Core.Lib.BaseClass;
using Microsoft.Practices.Prism.Modularity;
using Printing.ViewModel;
using Unity;

namespace Printing
{
    [Module(ModuleName = "PrintingModule")]
    [ModuleDependency("RepositoryModule")]
    [ModuleDependency("MenubarModule")]
    [ModuleDependency("WindowManagerModule")]
    public class PrintingModule:ModuleBase
    {
        public override void Initialize()
        {
            this._PrintViewModel=_Container.Resolve<PrintingModuleViewModel>();

            // Assigned before the view model's Initialize call, so the name is already set while
            // that call runs.
            this._PrintViewModel.ModuleName = this.ModuleName;
            this._PrintViewModel.Initialize();
        }
    }
}
