using Core.Lib.BaseClass;
using Core.Lib.Interface;
using MacroModule.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Unity;

namespace MacroModule
{
    /// <summary>
    /// The module's services, handed in by the container that creates it (written from the members
    /// Initialize, AddMenubarCommand and OnMacroConnComplated use).
    /// </summary>
    public partial class ExtensionMacroModule
    {
        private readonly IUnityContainer Container;
        private readonly IMenuBar MenubarCommandIF;
        private readonly IDriveService DriveService;
        private MacroViewModel model;
        private DelegateCommand<object> MacroCommand;

        public ExtensionMacroModule(IUnityContainer container, IMenuBar menuBar, IDriveService driveService)
            : base(container, "MacroModule")
        {
            Container = container;
            MenubarCommandIF = menuBar;
            DriveService = driveService;
        }
    }
}
