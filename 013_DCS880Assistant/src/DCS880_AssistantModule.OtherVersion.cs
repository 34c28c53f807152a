/*
 * Adds an assistant module that opens one assistant window per drive, reached from a Ctrl+Shift+D
 * menubar command or from an action item registered on every drive. Both entry paths ask the user
 * to pick a drive, copy its IsLocal flag into IsLocalDrive, build a view model with an overview
 * first page, and pass the view to the window helper under an id built from the module name plus
 * the drive address. No window is shown when the view model fails to initialize. Initialize also
 * replaces two brush resources for the whole application.
 */
using Core.Lib.BaseClass;
using Core.Lib.Event;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Utils;
using Core.Utils;
using DCS880_Assistant.View;
using DCS880_Assistant.ViewModel;
using DCS880_Assistant.ViewModel.Pages;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DCS880_Assistant
{
    [Module(ModuleName = "DCS880_AssistantModule")]
    [ModuleDependency("MenubarModule")]
    [ModuleDependency("WindowManagerModule")]
    public partial class DCS880_AssistantModule : ModuleBase
    {
        public static Guid GetWindowID(String moduleName, IDrive drive)
        {
            // Appending the drive address to the module name gives each drive address its own key,
            // so drives get separate windows.
            return FactoryInstanceContainer.WindowHelper.GetWindowId(moduleName + drive.DriveAddress);
        }

        public override void Initialize()
        {
            base.Initialize();
            DelegateCommand<Object> switchModuleCommand = new DelegateCommand<Object>(OpenAssistant);
            switchModuleCommand.IsActive = true;
            InputBinding switchModuleBinding = new InputBinding(switchModuleCommand,
                new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Shift));
            String header = FactoryInstanceContainer.Localization.GetTranslation(ModuleName);
            Event.AddItemAndRegisterActionToAllDrives(header, OnDriveAction);
            Menubar.Add(ModuleName, "assistant", switchModuleCommand, switchModuleBinding,
                MenubarCategory.View, null, "Page_32x32_1.png");

            // These keys get grey values (192,192,192 and 245,245,245) that replace any earlier
            // entries under the same keys.
            Application.Current.Resources["RedDCS880LightBlue"] = new SolidColorBrush(Color.FromRgb(192, 192, 192));
            Application.Current.Resources["DarkerDCS880LightBlue"] = new SolidColorBrush(Color.FromRgb(245, 245, 245));
        }

        private IView CreateView(IDrive c)
        {
            AssistantViewModel viewModel = new AssistantViewModel(ModuleName, c, Container, DriveFilter, Settings, IsLocalDrive);
            // A failed initialization yields null, and both callers then skip ShowView.
            if (!viewModel.Initialize())
                return null;
            _0_Overview overview = new _0_Overview(viewModel);
            // The overview is made the current page before its own Initialize runs, which gets an
            // empty callback.
            viewModel.CurrentPage = (PageViewModel)overview;
            overview.Initialize(() => { });
            return new View.Pages._0_Overview(overview);
        }

        private void OnDriveAction(string name, int id, int drive)
        {
            IDrive m = AskUserToSelectDrive();
            // A selected but disconnected drive only shows a message; a null drive, from a
            // cancelled dialog, is also logged with the action's id and drive numbers.
            // OpenAssistant, unlike this path, returns silently on null and makes no connection
            // check.
            if (m != null && !m.IsConnected)
            {
                AssistantViewModel.ShowMessageBox(FactoryInstanceContainer.Localization.GetTranslation("Unable_to_prepare_module_device_correction"));
                return;
            }

            if (m == null)
            {
                Logger.Instance.Error(string.Format(ModuleName + "Drive_is_not_connected", id, drive));
                AssistantViewModel.ShowMessageBox(string.Format(InstanceContainer.Localization.GetTranslation("Unable_to_prepare_module_MU_Assistant"), id, drive));
                return;
            }

            IsLocalDrive = m.IsLocal;
            IView c = CreateView(m);
            if (c != null)
                ShowView(c, m);
        }

        private void OpenAssistant(Object c)
        {
            IDrive drive = AskUserToSelectDrive();
            if (drive == null)
                return;

            // Set before CreateView because the view model is constructed with IsLocalDrive; the
            // drive action path sets it the same way.
            IsLocalDrive = drive.IsLocal;
            IView view = CreateView(drive);
            if (view != null)
                ShowView(view, drive);
        }

        /// <summary>
        /// Choose drive
        /// </summary>
        private IDrive AskUserToSelectDrive()
        {
            DriveSelectionDialog driveSelectionDialog = new DriveSelectionDialog(DriveFilter);
            // The selected drive is returned only when the dialog call reports true; any other
            // result gives null.
            if (driveSelectionDialog.CreateCustomWindow(null, true, true))
                return driveSelectionDialog.SelectedDrive;

            return null;
        }

        private void ShowView(IView view, IDrive drive)
        {
            String header = FactoryInstanceContainer.Localization.GetTranslation("Module_Name");
            // The state and view are handed over as lambdas, so they are read only when the window
            // helper calls them.
            WindowHelper.Activate(GetWindowID(ModuleName, drive), header, ModuleName, () => this.SerializedState, () => view, OnWindowClosed);
        }

        /// <summary>
        /// The close callback does nothing.
        /// </summary>
        private void OnWindowClosed(Guid c){}
    }
}
