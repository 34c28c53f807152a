using Compare.View;
using Compare.ViewModel;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.Commands;
using Unity;

namespace Compare
{
    /// <summary>
    /// The module's constructor and the members Initialize, StartUp and ActivateCompare use (written from them).
    /// </summary>
    public partial class CompareModule
    {
        public CompareModule(IUnityContainer container, IMenuBar menubar, IWindowManager windowManager)
            : base(container, "CompareModule")
        {
            Menubar = menubar;
            WindowManager = windowManager;
        }

        private IMenuBar Menubar { get; }

        private IWindowManager WindowManager { get; }

        private CompareView MainView { get; set; }

        private CompareViewModel CompareViewModel { get; set; }

        private DelegateCommand<object> ActivateViewCommand { get; set; }
    }
}
