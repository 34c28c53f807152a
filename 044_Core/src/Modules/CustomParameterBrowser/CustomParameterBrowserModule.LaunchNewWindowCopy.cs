/*
 * Creates custom parameter-set windows and hands them to the window manager. Initialize registers
 * two menu commands: Ctrl+N opens a new window and Alt+W opens a .bor file. It also gives the
 * window manager a callback for launching new windows. Every path resolves a fresh
 * ParameterBrowserView_V2, wraps it in a CustomParameterSetViewModel, subscribes that model's
 * CopyWindow event back into this module and sets the view's Dispose to run CleanUp. New and
 * copied windows ask the user for a name before windowmanager.Activate, opened windows load their
 * state from a file, and StartUp rebuilds a window from saved state and returns its view to the
 * caller.
 */
using System;
using System.Linq;
using Core.Lib.Interface;
using Core.Lib.AbstractViews;
using Core.Modules.WindowManager;
using Microsoft.Practices.Prism.Commands;
using Unity;
using Core.Modules.ParameterBrowser.Views;
using System.Windows.Input;
using Microsoft.Practices.Prism.Modularity;
using System.Xml.Serialization;
using Microsoft.Win32;
using Core.UserControls.Dialogs;
using Core.Lib.BaseClass;
using System.Windows;
using Core.Modules.WorkSpace;
using Core.Lib.Events;
using Core.Modules.DocumentManager.Views;
using Core.Modules.DocumentManager.ViewModel;
using Core.Lib.Localization;
using Core.Services;

namespace Core.Modules.CustomParameterBrowser
{
    [Module(ModuleName = "CustomParameterBrowserModule")]
    public partial class CustomParameterBrowserModule : ModuleBase
    {
        public override void Initialize()
        {
            RegisterCommands();
            // The as-cast yields null for any other window manager type; the launch callback is
            // then left unset, but the menu commands from RegisterCommands are still in place.
            WindowManagerViewModel windowMgr = windowmanager as WindowManagerViewModel;
            if (windowMgr != null)
            {
                // The window manager calls back with an object argument, so the
                // LaunchNewWindow(Object) overload is used, which drops that argument.
                windowMgr.LaunchNewCustomWindow = new Action<object>(LaunchNewWindow);
            }   
        }

        private void RegisterCommands()
        {
            Logger.Instance.Debug(this.ModuleName + ".RegisterCommands] - INFO - REGISTERING NEW WINDOW COMMAND");
            // The CanExecute predicate always returns true, so the command is never disabled.
            newCommand = new DelegateCommand<object>(OnNewCommand, n => true);
            newCommand.IsActive = true;
            InputBinding createNewCommandBinding = new InputBinding(newCommand, new KeyGesture(Key.N, ModifierKeys.Control));
            // Both commands are added under the same parent menu key and told apart by their item
            // key and MenubarCategory; the InputBinding attaches the Ctrl+N gesture to the same
            // command.
            menu.Add("WINDOW_MAIN_MENU#List_NEW", "WINDOW_MAIN_MENU#List_ParamSet", newCommand, createNewCommandBinding, MenubarCategory.New);
            Logger.Instance.Debug(this.ModuleName + ".RegisterCommands] - INFO - REGISTERING OPEN CUSTOM PARAMETER COMMAND");
            OpenCustomParameterCommand = new DelegateCommand<object>(OpenCustomParameter, c => true);
            OpenCustomParameterCommand.IsActive = true;
            InputBinding createOpenCustomParamSetKeyBinding = new InputBinding(OpenCustomParameterCommand, new KeyGesture(Key.W, ModifierKeys.Alt));
            menu.Add("WINDOW_MAIN_MENU#List_NEW", "WINDOW_MAIN_MENU#List_WorkSpace", OpenCustomParameterCommand, createOpenCustomParamSetKeyBinding, MenubarCategory.Open);
        }

        /// <summary>
        /// Unlike the launch paths, this calls neither customview.Initialize nor Activate and asks
        /// for no name; the caller receives the view and a serialization closure through the ref
        /// parameter.
        /// </summary>
        public override IView StartUp(string serializedState, ref Func<string> serializationfunction)
        {
            CustomParameterSetViewModel customViewModel = null;
            Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2 customview = null;

            customview = (Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2)ContainerProvider.Resolve<ParameterBrowserView_V2>();
            customViewModel = new CustomParameterSetViewModel(parameterSetTitle, customview, this.menu, this.commands);
            customViewModel.CopyWindow += OnCustomViewModelCopyWindow;
            customViewModel.SerializedState = serializedState; 
            // The closure reads SerializedState when it is invoked, so a later save gets the
            // window's current state, not the startup string.
            serializationfunction = () => { return customViewModel.SerializedState; };
            // Dispose is a delegate property returning a value; null is returned after the
            // captured view is cleaned up.
            customview.Dispose = delegate
            {
                customview.CleanUp();
                return null;
            };
            return customViewModel.View;
        }


        public void OpenCustomParameterWindow(string path)
        {
            CustomParameterSetViewModel customViewModel = null;
            ParameterBrowserView_V2 customview = null;
            String workspaceserializedstate = String.Empty;
            WorkspaceFileReaderWriter w = new WorkspaceFileReaderWriter();
            // The whole workspace file is read into one string and logged before being applied as
            // the view model's state.
            workspaceserializedstate = w.ReadFromFile(path);
            Logger.Instance.Debug(this.ModuleName + ".OpenCustomParameterWindow] - INFO - SERIALIZED STATE READ : " + workspaceserializedstate);
            customview = (ParameterBrowserView_V2)ContainerProvider.Resolve<ParameterBrowserView_V2>();
            customViewModel = new CustomParameterSetViewModel(parameterSetTitle, customview, this.menu, this.commands);
            customViewModel.CopyWindow += OnCustomViewModelCopyWindow;
            customViewModel.SerializedState = workspaceserializedstate;
            customview.Dispose = delegate
            {
                customview.CleanUp();
                return null;
            };
            // The window title is whatever the view model reports after its state is set, since no
            // name dialog is shown on this path; the view factory here returns
            // customViewModel.View and disposal is routed to OnCustomWindowDisposed.
            windowmanager.Activate(customViewModel.WindowId,
                                    customViewModel.WindowTitle,
                                    this.ModuleName,
                                    () => { return customViewModel.SerializedState; },
                                    () => { return customViewModel.View; },
                                    OnCustomWindowDisposed);
        }

        private void LaunchNewWindow()
        {
            ParameterBrowserView_V2 customview = null;
            CustomParameterSetViewModel  customViewModel = null;

            Logger.Instance.Debug(this.ModuleName + ".LaunchNewWindow] - INFO - LAUNCHING NEW CUSTOM WINDOW");

            customview = (Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2)ContainerProvider.Resolve<ParameterBrowserView_V2>();
            customViewModel = new CustomParameterSetViewModel(parameterSetTitle, customview, this.menu, this.commands);
            customViewModel.CopyWindow += OnCustomViewModelCopyWindow;
            // The view is initialized before the blocking name dialog, so it is ready by the time
            // Activate shows it.
            customview.Initialize();
            customview.Dispose = delegate
            {
                customview.CleanUp();
                return null;
            };

            WindowNameDialog w = new WindowNameDialog();
            String windowname = w.GetName();
            // A cancelled or blank name comes back null or empty and is replaced by the localized
            // default title.
            if (String.IsNullOrEmpty(windowname))
                windowname = (String)Core.Utils.InstanceContainer.Localization.GetTranslation("MSG_WINDOWTITLE_DEFAULT");

            // The title must be set before Activate, which receives the WindowTitle value rather
            // than a function that reads it.
            customViewModel.WindowTitle = windowname;

            this.windowmanager.Activate(customViewModel.WindowId,
                                        customViewModel.WindowTitle,
                                        this.ModuleName,
                                        () => { return customViewModel.SerializedState; },
                                        () => { return customview; },
                                        customViewModel.Dispose);
        }

        private void OnCustomWindowDisposed(Guid windowId)
        {
        }

        /// <summary>
        /// Raised by any custom window's CopyWindow event. The new window subscribes to the same
        /// handler, so a copy can itself be copied.
        /// </summary>
        private void OnCustomViewModelCopyWindow(object sender, ParameterEventArgs e)
        {
            ParameterBrowserView_V2 customview = null;
            CustomParameterSetViewModel customViewModel = null;
            Logger.Instance.Debug(this.ModuleName + ".OnCustomViewModelCopyWindow] - INFO - LAUNCHING NEW CUSTOM WINDOW");

            customview = (Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2)ContainerProvider.Resolve<ParameterBrowserView_V2>();
            customViewModel = new CustomParameterSetViewModel(parameterSetTitle, customview, this.menu, this.commands);
            customViewModel.CopyWindow += OnCustomViewModelCopyWindow;
            customview.Initialize();

            // Only ParameterDTO entries are copied; other ParameterBaseDTO types are skipped. For
            // example, three items of which two are ParameterDTO add two parameters. Each gets a
            // new ParameterData, so only SourceName, Type, Group and Index carry over.
            foreach (ParameterBaseDTO item in e.Parameters)
            {
                ParameterDTO parameter = item as ParameterDTO;
                if (parameter != null)
                {
                    ParameterData data = new ParameterData();
                    customViewModel.AddParameter(parameter.SourceName, parameter.Type, parameter.Group, parameter.Index, data);
                }
            }

            customview.Dispose = delegate
            {
                customview.CleanUp();
                return null;
            };

            WindowNameDialog w = new WindowNameDialog();
            string windowname = w.GetName();
            if (String.IsNullOrEmpty(windowname))
                windowname = (String)Core.Utils.InstanceContainer.Localization.GetTranslation("MSG_WINDOWTITLE_DEFAULT");

            customViewModel.WindowTitle = windowname;

            this.windowmanager.Activate(customViewModel.WindowId,
                                        customViewModel.WindowTitle,
                                        this.ModuleName,
                                        () => { return customViewModel.SerializedState; },
                                        () => { return customview; },
                                        customViewModel.Dispose);
        }

        /// <summary>
        /// Adapter matching the Action&lt;object&gt; signature the window manager expects.
        /// </summary>
        private void LaunchNewWindow(Object c)
        {
            LaunchNewWindow();
        }

        /// <summary>
        /// Ctrl+N menu handler; the command parameter is not used.
        /// </summary>
        private void OnNewCommand(Object c)
        {
            LaunchNewWindow();
        }

        private void OpenCustomParameter(Object c)
        {
            var dlg = new OpenFileDialog();
            dlg.Multiselect = false;
            // The filter has one entry, a localized label followed by "(*.bor)", matching only
            // .bor files.
            dlg.Filter = (String)Core.Utils.InstanceContainer.Localization.GetTranslation("MSG_CUSTOM_PARAMETER_FILES") + " (*.bor)|*.bor";
            // The dialog itself refuses names of files that do not exist, so
            // OpenCustomParameterWindow receives an existing path.
            dlg.CheckFileExists = true;

            bool? result = dlg.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true (OK) opens the file, and
            // cancel does nothing.
            if (result == true)
            {
                OpenCustomParameterWindow(dlg.FileName);
            }
        }

    }
}
