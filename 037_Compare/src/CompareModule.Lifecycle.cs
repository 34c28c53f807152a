/*
 * Registers a Service menu entry whose command opens the Compare window, or brings it forward if
 * it is already open. StartUp and ActivateCompare each build a new CompareView bound to the one
 * view model resolved in Initialize, and store it in the shared MainView field. When the window
 * closes, OnWindowReady clears the view model's parameters and cleans MainView. Initialize must
 * run first, since the other paths depend on CompareViewModel and ActivateViewCommand.
 */
using System;
using Compare.ViewModel;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Compare
{
    [Module(ModuleName = "CompareModule")]
    [ModuleDependency("OpcServerModule")]
    [ModuleDependency("DriveNavigationProModule")]
    [ModuleDependency("MenubarModule")]
    [ModuleDependency("ParameterBrowserModuleV2")]

    public partial class CompareModule : ModuleBase
    {
        public override void Initialize()
        {
            base.Initialize();

            Logger.Instance.Debug( ModuleName + @": Initializing");

            // Resolved once; every later view is bound to this same instance.
            CompareViewModel = Container.Resolve<CompareViewModel>();

            DelegateCommand<object> activateCommand = new DelegateCommand<object>((o) => ActivateCompare());
            activateCommand.IsActive = true;
            ActivateViewCommand = activateCommand;

            Logger.Instance.Debug(ModuleName + @": Initialized");

            // The menu entry runs ActivateViewCommand, so clicking it reaches ActivateCompare.
            Menubar.Add(ModuleName, 
                nameof(Compare),
                ActivateViewCommand,
                null,
                MenubarCategory.Service,
                null,
                nameof(Compare));
        }

        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            // MainView is replaced below, so the previous view is cleaned first.
            if (MainView != null)
            {
                MainView.Clean();
            }

            MainView = new View.CompareView();

            // Re-initialised for each new view, so the view model starts fresh rather than keeping
            // state from an earlier view.
            CompareViewModel.Initialize();

            MainView.ModuleName = ModuleName;
            MainView.IsActive = true; 
            MainView.DataContext = CompareViewModel;

            return MainView;
        }

        private void ActivateCompare()
        {
            Guid windowId;

            string windowtitle = FactoryInstanceContainer.Localization.GetTranslation(@"Compare");
            // The id comes from the module name joined with the translated title (for example
            // "CompareModule" + "Compare"), so later activations produce the same key and find the
            // open window.
            windowId = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + windowtitle);

            if (!WindowManager.IsWindowOpen(windowId, this.ModuleName))
            {
                MainView = new View.CompareView();

                CompareViewModel.Initialize();

                MainView.ModuleName = ModuleName;
                MainView.IsActive = true;
                MainView.DataContext = CompareViewModel;

                // LoadCompare hands back the MainView just built; OnWindowReady is the window's
                // dispose delegate, which the window manager runs when the window closes.
                WindowManager.Activate(windowId, windowtitle, ModuleName, () => string.Empty, LoadCompare, OnWindowReady);
            }
            else
            {
                // Reuses the window already open, with no new view and no re-initialisation.
                WindowManager.Activate(windowId, this.ModuleName);
            }

            Logger.Instance.Debug(ModuleName + @": Initializing");
        }

        #region DelegateMethods

        private void OnWindowReady(Guid instance)
        {
            Logger.Instance.Debug(ModuleName + @": Window ready");

            // Parameters may be null, so it is only cleared when set.
            if (CompareViewModel.Parameters != null)
            {
                CompareViewModel.Parameters.Clear();
            }

            if (MainView != null)
            {
                MainView.Clean();
            }
        }

        private IView LoadCompare()
        {
           // Returns the view built in ActivateCompare rather than creating one.
           return MainView;
        }

        #endregion
    }
}
