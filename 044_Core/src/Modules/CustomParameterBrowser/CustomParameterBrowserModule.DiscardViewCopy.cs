/*
 * Creates and tracks custom parameter browser windows: empty ones from a command or the window
 * manager, ones loaded from a file, copies built from another window's parameters, and ones
 * restored through StartUp. Each path builds a view model with CreateViewModel and then a view
 * with CreateView, which adds the view to HANftmFoUV and points the view's Dispose delegate at
 * DisposeView. Views leave that list through DiscardView, DisposeView or CanClose. Initialize
 * registers the two commands with their key bindings and, when Mu9fJsLGWC is a
 * WindowManagerViewModel, hooks LaunchNewCustomWindow to the same path as the new-window command.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Resolution;
using Microsoft.Win32;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.WindowManager;
using Core.Modules.WorkSpace;
using Core.Modules.ParameterBrowser.Views;
using Core.Services;
using Core.UserControls.Dialogs;

namespace Core.Modules.CustomParameterBrowser
{
    [Module(ModuleName = "CustomParameterBrowserModule")]
    public partial class CustomParameterBrowserModule : ModuleBase
    {
        /// <summary>
        /// Asks each tracked view to save, then empties the list and returns true, so closing is
        /// never vetoed here. The views are only dropped from the list, not cleaned up or disposed.
        /// </summary>
        public override bool CanClose()
        {
            for (int i = 0; i < HANftmFoUV.Count; i++)
            {
                HANftmFoUV[i].AskToSaveCustomWindow();
            }
            HANftmFoUV.Clear();
            return true;
        }

        /// <summary>
        /// Commands are registered before the cast, so they exist even when the method returns
        /// early.
        /// </summary>
        public override void Initialize()
        {
            RegisterCommands();
            // The as-cast yields null when Mu9fJsLGWC is some other type, and then
            // LaunchNewCustomWindow is left unset.
            WindowManagerViewModel windowManager = (object)Mu9fJsLGWC as WindowManagerViewModel;
            if (windowManager == null)
            {
                return;
            }
            windowManager.LaunchNewCustomWindow = new Action<object>(OnLaunchNewCustomWindow);
        }

        /// <summary>
        /// Reads the file into a string state, builds the view model and view, and activates the
        /// window. Unlike new or copied windows, its close callback is OnFileWindowClosed rather
        /// than the view model's Dispose.
        /// </summary>
        public void OpenCustomParameterWindow(string path)
        {
            string serializedState = (string)new WorkspaceFileReaderWriter().ReadFromFile(path);
            CustomParameterSetViewModel customViewModel = CreateViewModel();
            customViewModel.SerializedState = serializedState;
            CreateView(customViewModel);
            // The lambdas read SerializedState and View when called, not now, so later state
            // changes are what gets saved.
            Mu9fJsLGWC.Activate(customViewModel.WindowId, customViewModel.WindowTitle, this.ModuleName, () => customViewModel.SerializedState, () => (IView)customViewModel.View, new Action<Guid>(OnFileWindowClosed), null);
        }

        /// <summary>
        /// Restore path: the view is returned instead of activated, and the ref delegate lets the
        /// caller read the current state later. The result is null when CreateView finds no
        /// ParameterBrowserView_V2.
        /// </summary>
        public override IView StartUp(string serializedState, ref Func<string> serializationfunction)
        {
            CustomParameterSetViewModel customViewModel = CreateViewModel();
            customViewModel.SerializedState = serializedState;
            ParameterBrowserView_V2 customView = CreateView(customViewModel);
            serializationfunction = () => customViewModel.SerializedState;
            return customView;
        }

        /// <summary>
        /// Registers Ctrl+N for a new window under the New menu and Alt+W for opening a file under
        /// the Open menu. Each command is kept in a field that OnFileWindowClosed later clears.
        /// </summary>
        private void RegisterCommands()
        {
            FMcfNQKhUp.Debug(this.ModuleName + "");
            DelegateCommand<object> newWindowCommand = new DelegateCommand<object>(new Action<object>(ExecuteNewCustomWindowCommand));
            newWindowCommand.IsActive = true;
            idKfFhAtgg = newWindowCommand;
            InputBinding newWindowBinding = new InputBinding(idKfFhAtgg, new KeyGesture(Key.N, ModifierKeys.Control));
            dSIfdK9fRQ.Add("", "", idKfFhAtgg, newWindowBinding, MenubarCategory.New, null, "");

            FMcfNQKhUp.Debug(this.ModuleName + "");
            DelegateCommand<object> openWindowCommand = new DelegateCommand<object>(new Action<object>(ExecuteOpenCustomWindowCommand));
            openWindowCommand.IsActive = true;
            KcVfZ8de8n = openWindowCommand;
            InputBinding openWindowBinding = new InputBinding(KcVfZ8de8n, new KeyGesture(Key.W, ModifierKeys.Alt));
            dSIfdK9fRQ.Add("", "", KcVfZ8de8n, openWindowBinding, MenubarCategory.Open, null, "");
        }

        private CustomParameterSetViewModel CreateViewModel()
        {
            // Every view model gets the OnCopyWindow handler, so copies of copies can spawn
            // further windows.
            CustomParameterSetViewModel customViewModel = vq5fWedDFF.Resolve<CustomParameterSetViewModel>(new ResolverOverride[] { });
            customViewModel.CopyWindow += new EventHandler<ParameterEventArgs>(OnCopyWindow);
            return customViewModel;
        }

        /// <summary>
        /// Builds a new window holding the ParameterDTO entries from e.Parameters, each added with
        /// a fresh ParameterData and both flags false. The window is activated only when the naming
        /// dialog returns true.
        /// </summary>
        private void OnCopyWindow(object sender, ParameterEventArgs e)
        {
            FMcfNQKhUp.Debug(this.ModuleName + "");
            CustomParameterSetViewModel customViewModel = CreateViewModel();
            ParameterBrowserView_V2 customView = CreateView(customViewModel);
            customView.Initialize();

            // Entries that are not ParameterDTO are skipped; for example, three entries with one
            // other type add two parameters.
            foreach (ParameterBaseDTO parameter in e.Parameters)
            {
                ParameterDTO parameterDto = parameter as ParameterDTO;
                if (parameterDto == null)
                {
                    continue;
                }
                ParameterData parameterData = new ParameterData();
                customViewModel.AddParameter(parameterDto.SourceName, parameterDto.Type, parameterDto.Group, parameterDto.Index, parameterData, false, false);
            }
            // Runs once after all adds, so button states reflect the full set.
            customViewModel.RefreshButtonAccessibility();

            CustomParameterNamingWindow namingWindow = new CustomParameterNamingWindow((Window)Helpers.MainWindow);
            namingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            bool? dialogResult = namingWindow.ShowDialog();
            // If the dialog is cancelled or closed, no window is activated. The view is taken out
            // of the tracked list and cleaned up without a save prompt.
            if (!dialogResult.HasValue || !dialogResult.Value)
            {
                DiscardView(customViewModel, customView);
                return;
            }

            string windowTitle = string.Empty;
            // The default translated title is used when the box is checked or the name is null or
            // empty; for example, an empty name with the box unchecked still gets the default.
            if (namingWindow.IsUseDefaultName || string.IsNullOrEmpty(namingWindow.Nameofwindow))
            {
                windowTitle = h1rfGLU0WO.GetTranslation("");
            }
            else
            {
                windowTitle = namingWindow.Nameofwindow;
            }
            customViewModel.WindowTitle = windowTitle;
            Mu9fJsLGWC.Activate(customViewModel.WindowId, customViewModel.WindowTitle, this.ModuleName, () => customViewModel.SerializedState, () => customView, new Action<Guid>(customViewModel.Dispose), null);
        }

        /// <summary>
        /// Undoes the work of CreateViewModel and CreateView without a save prompt: it removes the
        /// copy handler and the list entry, cleans up the view and disposes its DataContext if that
        /// is IDisposable.
        /// </summary>
        private void DiscardView(CustomParameterSetViewModel customViewModel, ParameterBrowserView_V2 customView)
        {
            customViewModel.CopyWindow -= new EventHandler<ParameterEventArgs>(OnCopyWindow);
            HANftmFoUV.Remove(customView);
            customView.CleanUp();
            IDisposable disposable = customView.DataContext as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Sets both stored command fields to null whichever window closed; the id is not read.
        /// </summary>
        private void OnFileWindowClosed(Guid windowId)
        {
            this.idKfFhAtgg = null;
            this.KcVfZ8de8n = null;
        }

        /// <summary>
        /// Reached through the view's Dispose delegate. It removes the first entry that is this
        /// view, prompts to save, cleans up and disposes the DataContext. It returns null on every
        /// path, including a null view.
        /// </summary>
        private object DisposeView(ParameterBrowserView_V2 customView)
        {
            if (customView == null)
            {
                return null;
            }
            for (int i = 0; i < HANftmFoUV.Count; i++)
            {
                if (HANftmFoUV[i] == customView)
                {
                    HANftmFoUV.RemoveAt(i);
                    // The search stops at the first match, since CreateView adds each view once.
                    break;
                }
            }
            customView.AskToSaveCustomWindow();
            customView.CleanUp();
            IDisposable disposable = customView.DataContext as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Takes the view from the view model's View property. A null view model, or a view of
        /// another type, returns null and nothing is tracked.
        /// </summary>
        private ParameterBrowserView_V2 CreateView(CustomParameterSetViewModel customViewModel)
        {
            ParameterBrowserView_V2 customView = (object)customViewModel?.View as ParameterBrowserView_V2;
            if (customView == null)
            {
                return null;
            }
            HANftmFoUV.Add(customView);
            // The lambda captures this view, so DisposeView later receives this exact instance.
            customView.Dispose = new Func<object>(() => DisposeView(customView));
            return customView;
        }

        private void OnLaunchNewCustomWindow(object parameter)
        {
            // The parameter is ignored; this follows the same path as Ctrl+N.
            this.OpenNewCustomWindow();
        }

        private void OpenNewCustomWindow()
        {
            // Form data is published with a null payload before the new window is built.
            TMLfw0w8sW.PublishFormData(this.ModuleName, null);
            FMcfNQKhUp.Debug(this.ModuleName + "");
            CustomParameterSetViewModel customViewModel = CreateViewModel();
            ParameterBrowserView_V2 customView = CreateView(customViewModel);
            customView.Initialize();

            CustomParameterNamingWindow namingWindow = new CustomParameterNamingWindow((Window)Helpers.MainWindow);
            namingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            bool? dialogResult = namingWindow.ShowDialog();
            if (!dialogResult.HasValue || !dialogResult.Value)
            {
                DiscardView(customViewModel, customView);
                return;
            }

            string windowTitle = string.Empty;
            if (namingWindow.IsUseDefaultName || string.IsNullOrEmpty(namingWindow.Nameofwindow))
            {
                windowTitle = h1rfGLU0WO.GetTranslation("");
            }
            else
            {
                windowTitle = namingWindow.Nameofwindow;
            }
            customViewModel.WindowTitle = windowTitle;
            // As with copies, closing this window calls the view model's Dispose.
            Mu9fJsLGWC.Activate(customViewModel.WindowId, customViewModel.WindowTitle, this.ModuleName, () => customViewModel.SerializedState, () => customView, new Action<Guid>(customViewModel.Dispose), null);
        }

        private void ExecuteNewCustomWindowCommand(object o)
        {
            this.OpenNewCustomWindow();
        }

        private void ExecuteOpenCustomWindowCommand(object o)
        {
            // Allows a single existing file; a cancelled or false result opens nothing.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = h1rfGLU0WO.GetTranslation("") + "";
            bool? dialogResult = openFileDialog.ShowDialog();
            if (dialogResult == true)
            {
                this.OpenCustomParameterWindow(openFileDialog.FileName);
            }
        }
    }
}
