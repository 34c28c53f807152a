/*
 * Registers an assistant window for DCS880 drives, which opens from a View menu command
 * (Ctrl+Shift+D) or from a menu entry added to every drive. Both paths ask the user to pick a
 * drive in a selection dialog. They then record whether that drive is local, build an
 * AssistantViewModel with its overview page, and activate a window keyed by module name plus drive
 * address. The isLocalDrive field is set just before InitDashboard because the view model
 * constructor reads it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using DCS880_Assistant.View;
using DCS880_Assistant.ViewModel;
using DCS880_Assistant.ViewModel.Pages;
using Microsoft.Practices.Prism.Modularity;
using Resources = DCS880_Assistant.Properties;

namespace DCS880_Assistant
{
    [Module(ModuleName = "DCS880_AssistantModule")]
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("MenubarModule")]
    public partial class DCS880_AssistantModule : ModuleBase
    {
        public static Guid GetWindowID(string moduleName, IUiDrive drive)
        {
            // The key joins the module name and the drive address, so different drives give
            // different window ids.
            return FactoryInstanceContainer.WindowHelper.GetWindowId((moduleName) + (drive.DriveAddress));
        }

        public override void Initialize()
        {
            base.Initialize();

            // The command parameter is passed on, but ToggleWindow does not use it.
            var cmd = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>((c) => ToggleWindow(c)) { IsActive = true };
            InputBinding inputBinding = new InputBinding(cmd, new KeyGesture(Key.D, ModifierKeys.Shift | ModifierKeys.Control));

            ModuleMenubar.Add(ModuleName, "Test", cmd, inputBinding, MenubarCategory.View, null, Resources.Strings.MenuDescription);

            // These two light-gray and silver brushes are published as application-wide resources.
            Application.Current.Resources["BaseCodeColor"] = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 245,
                245));

            Application.Current.Resources["BaseCodeDarkColor"] = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(192, 192,
                192));

            string path = FactoryInstanceContainer.Localization.GetTranslation(Resources.Strings.DCS880);

            // The string and two integers passed to AddMenuItem are used only to format error
            // messages, never to choose the drive.
            DriveList.AddItemAndRegisterActionToAllDrives(path, (h, w, x) => AddMenuItem(h, w, x));
        }

        private IView InitDashboard(IUiDrive d)
        {
            AssistantViewModel ongoing_rev_check = new AssistantViewModel(ModuleName, d, eventAggregator, container, regionManager, isLocalDrive);

            // A failed initialization returns null, and callers then stop without opening any
            // window.
            if (!ongoing_rev_check.Initialize())
            {
                return null;
            }

            _0_Overview overview = new _0_Overview(ongoing_rev_check);

            // The overview is made the current page before its own Initialize runs.
            ongoing_rev_check.CurrentPage = overview;

            overview.Initialize(() => { });

            return new DCS880_Assistant.View.Pages._0_Overview(overview);
        }
        /// <summary>
        /// This is an intentionally empty data-changed callback handed to ViewFrame.Activate.
        /// </summary>
        private void dataport_DataChanged(Guid obj)
        {
        }

        private void AddMenuItem(string h, int w, int x)
        {
            var d = GetOpenDrive();
            // A drive that was selected but is not connected gets its own message, checked before
            // the null case.
            if (d != null && !d.IsConnected)
            {
                AssistantViewModel.ShowMessageBox(FactoryInstanceContainer.Localization.GetTranslation(Resources.Strings.DriveNotConnected));
                return;
            }

            if (d == null)
            {
                // The values w and x fill the placeholders in both the log text and the user
                // message.
                Logger.Instance.Error(string.Format(ModuleName + ":" + Resources.Strings.ErrorConnectionString, w, x));
                AssistantViewModel.ShowMessageBox(string.Format(Core.Utils.InstanceContainer.Localization.GetTranslation(Resources.Strings.DriveNotFound), w, x));
                return;
            }

            isLocalDrive = d.IsLocal;
            IView dashboard = InitDashboard(d);

            if (dashboard == null)
            {
                return;
            }

            ActivateWindow(dashboard, d);
        }

        private void ToggleWindow(object a)
        {
            IView currentView;
            IUiDrive d;

            // A cancelled dialog yields null, and the toggle then does nothing and shows no
            // message.
            d = GetOpenDrive();

            if (d == null)
            { return; }

            isLocalDrive = d.IsLocal;

            currentView = InitDashboard(d);


            if (currentView == null)
            { return; }

            ActivateWindow(currentView, d);
        }

        private IUiDrive GetOpenDrive()
        {
            DriveSelectionDialog dialog = new DriveSelectionDialog(container);

            if (!dialog.CreateCustomWindow(null, true, true))
            {
                return null;
            }

            return dialog.SelectedDrive;

        }

        private void ActivateWindow(IView view, IUiDrive d)
        {
            string title = FactoryInstanceContainer.Localization.GetTranslation(Resources.Strings.TipBase);
            // The state and the view are passed as lambdas, so ViewFrame reads them when it needs
            // them and not at this call.
            ViewFrame.Activate(GetWindowID(ModuleName, d), title, ModuleName, () => SerializedState, () => view, g => dataport_DataChanged(g), (string)null);
        }
    }
}
