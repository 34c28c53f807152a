using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.WindowManager.View;
using FluentResults;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.WindowManager
{
    /// <summary>
    /// Provides utilities to enable Core and Tools to open any module in an MDI workspace. Modules first need to implement the IWindow interface,
    /// which basically provides a delegate function to return a serialized version of the state (eg. all the data in viewmodel bindings and properties)
    /// of the module. This serialized module state is included in the layout saved to the clients laptop, allowing bindings to be preserved when the
    /// layout is reloaded.
    /// </summary>
    public sealed class WindowManagerViewModel : IWindowManager
    {
        #region Fields
        private readonly List<WindowMetadata> _windows;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICustomLogger _messageLogger;
        private readonly IMenuBar _menubar;
        private DelegateCommand<object> _standardModeCommand;
        private DelegateCommand<object> _dockingModeCommand;
        private DelegateCommand<object> _cascadeWindowsCommand;
        private DelegateCommand<object> _tileHorizontallyCommand;
        private DelegateCommand<object> _tileVerticallyCommand;
        private readonly WindowManagerView windowManagerView;
        #endregion

        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WindowManagerViewModel(IEventAggregator eventAggregator, IMenuBar menubar, ICustomLogger logger, ILocalizationProvider localizationProvider)
        {
            _windows = new List<WindowMetadata>();
            _eventAggregator = eventAggregator;
            this._menubar = menubar;
            this._messageLogger = logger;
            windowManagerView = new WindowManagerView(eventAggregator, logger, localizationProvider);
            // The closing handler is attached before any window can be opened, so every close
            // reaches OnWindowClosing and keeps _windows in step with the view.
            WindowManagerView.WindowClosing += OnWindowClosing;
            // The menu commands must exist before either mode method runs, because those methods
            // set IsActive on each of them.
            CreateMenuItems();
            // Setting the layout type directly does not change the command states set in
            // CreateMenuItems.
            WindowManagerView.LayoutType = WindowLayoutType.StandardMDI;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the title of the tool window currently active, or an empty string if there is none.
        /// </summary>
        public string ActiveWindowTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns an empty string, never null, when there is no view, no dock site or no
                // active window.
                return WindowManagerView?.dockSite?.ActiveWindow?.Title ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets and sets the method to launch new custom tool windows (containing several other modules in different tabs). This will be set in
        /// an external module (RENRATIA_Tools_Custom), which means this Core module doesn't need to have any knowledge of RENRATIA_Tools_Custom,
        /// instead of the RENRATIA_Tools_Custom module will add its own method here to tell this window manager how to setup a new custom window
        /// </summary>
        public Action<object> LaunchNewCustomWindow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => WindowManagerView.LaunchNewCustomWindow;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => WindowManagerView.LaunchNewCustomWindow = value;
        }
        #endregion

        #region IWindowManager methods
        /// <summary>
        /// Gets and sets the mode the window manager is in. Standard mode just contains modules in a basic MDI workspace, docking mode allows
        /// users to freely drag modules around and dock them to each side of the screen.
        /// </summary>
        bool IWindowManager.StandardMdiMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => WindowManagerView.LayoutType == WindowLayoutType.StandardMDI;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting true switches to standard MDI, and false switches to docking mode. Each
                // switch also updates which menu commands are active.
                if (value)
                {
                    EnableStandardMode();
                }
                else
                {
                    DisableStandardMode();
                }
            }
        }

        /// <summary>
        /// Gets the instance of the IWindowManagerView, primarily used for formatting reasons to add the resulting UserControl to the app.
        /// </summary>
        public WindowManagerView WindowManagerView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => windowManagerView;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Opens a new window in docking mode, containing the module with the associated windowId. This will initialise the module specified
        /// by setting the DataContext of the module user control with the ViewModel of the same name provided by viewactivation. This is an overload
        /// that does not change the default colour of the tab in docking mode.
        /// </summary>
        /// <param name="windowId">The unique identifier of the browser window to open.</param>
        /// <param name="title">The title to display on the tab of the window.</param>
        /// <param name="tooltip">The tab tooltip to display when the mouse hovers over a tab in docking mode </param>
        /// <param name="modulename">The name of the module to open within a user control to display in the docking window.</param>
        /// <param name="serializedState">A delegate function that returns the serialized string version of everything stored in the viewmodel bindings. This serialized state is included in the layout save in the JSON structure.</param>
        /// <param name="viewactivation">A delegate function that returns a new IView, typically initiates the user control and set the DataContext as its own ViewModel.</param>
        /// <param name="dispose">A delegate function to dispose the module, typically ends any timers running within the module</param>
        public void Activate(Guid windowId, string title, string tooltip, string modulename, Func<string> serializedState, Func<IView> viewactivation, Action<Guid> dispose)
        {
            ActivateWindowInternal(windowId, title, tooltip, modulename, serializedState, viewactivation, dispose);
        }

        /// <summary>
        /// Opens a new window in docking mode, containing the module with the associated windowId. This will initialise the module specified
        /// by setting the DataContext of the module user control with the ViewModel of the same name provided by viewactivation. This is an overload
        /// that allows the user to change the default colour of the tab in docking mode.
        /// </summary>
        /// <param name="windowId">The unique identifier of the browser window to open.</param>
        /// <param name="title">The title to display on the tab of the window.</param>
        /// <param name="tooltip">The tab tooltip to display when the mouse hovers over a tab in docking mode </param>
        /// <param name="modulename">The name of the module to open within a user control to display in the docking window.</param>
        /// <param name="serializedState">A delegate function that returns the serialized string version of everything stored in the viewmodel bindings. This serialized state is included in the layout save in the JSON structure.</param>
        /// <param name="viewactivation">A delegate function that returns a new IView, typically initiates the user control and set the DataContext as its own ViewModel.</param>
        /// <param name="dispose">A delegate function to dispose the module, typically ends any timers running within the module</param>
        /// <param name="tabBackColor">Changes the default colour of the docking window tab to this value. Generally not used because the standard colour of grey is better for grouping modules</param>
        public void Activate(Guid windowId, string title, string tooltip, string modulename, Func<string> serializedState, Func<IView> viewactivation, Action<Guid> dispose, SolidColorBrush tabBackColor)
        {
            ActivateWindowInternal(windowId, title, tooltip, modulename, serializedState, viewactivation, dispose, tabBackColor);
        }

        /// <summary>
        /// Opens a new window in docking mode, containing the module with the associated windowId. This will initialise the module specified
        /// by setting the DataContext of the module user control with the ViewModel of the same name provided by viewactivation. This is an overload
        /// that removes the tooltip parameter.
        /// </summary>
        /// <param name="windowId">The unique identifier of the browser window to open.</param>
        /// <param name="title">The title to display on the tab of the window.</param>
        /// <param name="modulename">The name of the module to open within a user control to display in the docking window.</param>
        /// <param name="serializedState">A delegate function that returns the serialized string version of everything stored in the viewmodel bindings. This serialized state is included in the layout save in the JSON structure.</param>
        /// <param name="viewactivation">A delegate function that returns a new IView, typically initiates the user control and set the DataContext as its own ViewModel.</param>
        /// <param name="dispose">A delegate function to dispose the module, typically ends any timers running within the module</param>
        /// <param name="tabTooltip">Gets and sets the optional tooltip displayed when the mouse hovers over the tab.</param>
        public void Activate(Guid windowId, string title, string modulename, Func<string> serializedState, Func<IView> viewactivation, Action<Guid> dispose, string tabTooltip = null)
        {
            ActivateWindowInternal(windowId, title, modulename, serializedState, viewactivation, dispose, null, tabTooltip);
        }

        /// <summary>
        /// Opens a new window in docking mode, containing the module with the associated windowId. This will initialise the module specified
        /// by setting the DataContext of the module user control with the ViewModel of the same name provided by viewactivation. This is an overload
        /// that allows the user to change the default colour of the tab in docking mode and removes the tooltip parameter
        /// </summary>
        /// <param name="windowId">The unique identifier of the browser window to open.</param>
        /// <param name="title">The title to display on the tab of the window.</param>
        /// <param name="modulename">The name of the module to open within a user control to display in the docking window.</param>
        /// <param name="serializedState">A delegate function that returns the serialized string version of everything stored in the viewmodel bindings. This serialized state is included in the layout save in the JSON structure.</param>
        /// <param name="viewactivation">A delegate function that returns a new IView, typically initiates the user control and set the DataContext as its own ViewModel.</param>
        /// <param name="dispose">A delegate function to dispose the module, typically ends any timers running within the module</param>
        /// <param name="tabBackColor">Changes the default colour of the docking window tab to this value. Generally not used because the standard colour of grey is better for grouping modules</param>
        public void Activate(Guid windowId, string title, string modulename, Func<string> serializedState, Func<IView> viewactivation, Action<Guid> dispose, SolidColorBrush tabBackColor)
        {
            ActivateWindowInternal(windowId, title, modulename, serializedState, viewactivation, dispose, tabBackColor);
        }

        /// <summary>
        /// Opens a new window in docking mode, containing the module with the associated windowId. This will initialise the module specified
        /// by setting the DataContext of the module user control with the ViewModel of the same name provided by viewactivation. This is an overload
        /// that does not change the default colour of the tab in docking mode.
        /// </summary>
        /// <param name="windowId">The unique identifier of the browser window to open.</param>
        /// <param name="title">The title to display on the tab of the window.</param>
        /// <param name="modulename">The name of the module to open within a user control to display in the docking window.</param>
        /// <param name="serializedState">A delegate function that returns the serialized string version of everything stored in the viewmodel bindings. This serialized state is included in the layout save in the JSON structure.</param>
        /// <param name="viewactivation">A delegate function that returns a new IView, typically initiates the user control and set the DataContext as its own ViewModel.</param>
        /// <param name="top">Sets the top position of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="left">Sets the left position of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="width">Sets the width of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="height">Sets the height of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="dispose">A delegate function to dispose the module, typically ends any timers running within the module</param>
        public void Activate(Guid windowId, string title, string modulename, Func<string> serializedState, Func<IView> viewactivation, double top, double left, double width, double height, Action<Guid> dispose)
        {
            ActivateWindowInternal(windowId, title, modulename, serializedState, viewactivation, top, left, width, height, dispose);
        }

        /// <summary>
        /// Opens a new window in docking mode, containing the module with the associated windowId. This will initialise the module specified
        /// by setting the DataContext of the module user control with the ViewModel of the same name provided by viewactivation. This is an overload
        /// that allows the user to change the default colour of the tab in docking mode.
        /// </summary>
        /// <param name="windowId">The unique identifier of the browser window to open.</param>
        /// <param name="title">The title to display on the tab of the window.</param>
        /// <param name="modulename">The name of the module to open within a user control to display in the docking window.</param>
        /// <param name="serializedState">A delegate function that returns the serialized string version of everything stored in the viewmodel bindings. This serialized state is included in the layout save in the JSON structure.</param>
        /// <param name="viewactivation">A delegate function that returns a new IView, typically initiates the user control and set the DataContext as its own ViewModel.</param>
        /// <param name="top">Sets the top position of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="left">Sets the left position of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="width">Sets the width of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="height">Sets the height of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="dispose">A delegate function to dispose the module, typically ends any timers running within the module</param>
        /// <param name="tabBackColor">Changes the default colour of the docking window tab to this value. Generally not used because the standard colour of grey is better for grouping modules</param>
        public void Activate(Guid windowId, string title, string modulename, Func<string> serializedState, Func<IView> viewactivation, double top, double left, double width, double height, Action<Guid> dispose, SolidColorBrush tabBackColor)
        {
            ActivateWindowInternal(windowId, title, modulename, serializedState, viewactivation, top, left, width, height, dispose, tabBackColor);
        }

        /// <summary>
        /// Bring to the front of the screen a module that is already open, to keep the number of modules open low and to keep modules
        /// with the ability to write to tags usually unique. If false, the module did not exist in the _windows list and nothing was opened.
        /// </summary>
        /// <param name="windowId">The windowId of the module to bring to the front</param>
        /// <param name="modulename">The module name to search for, to ensure it is already open</param>
        /// <returns>If true this module is already open and has been brought forwards. False means the module is not open.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Activate(Guid windowId, string modulename)
        {
            _messageLogger.Debug("Activating module " + modulename);

            // Only an already open window is brought forward. If it returns false, nothing is
            // created, and the caller must use one of the overloads that takes viewactivation.
            var windowExists = _windows.FirstOrDefault(u => u.ModuleName == modulename && u.WindowId == windowId);
            if (windowExists != null)
            {
                _messageLogger.Debug("Module already created, bringing to the front");
                WindowManagerView.BringToTop(windowId);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Closes a currently open module. It will find the windowId in the list of loaded modules, and perform any module
        /// specific dispose code to quickly end timers and deallocate memory of the module. It will then remove the window
        /// from the workspace even if there is only 1 window.
        /// </summary>
        /// <param name="windowId">The unique identifier of the module to close</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseWindow(Guid windowId)
        {
            // Only the view is asked to close the window. The tracked entry is removed and
            // disposed later, in OnWindowClosing, when the view raises WindowClosing.
            WindowManagerView.CloseWindow(windowId);
        }

        /// <summary>
        /// Obtains a pointer to any class that inherits from IPrintable. This method is used to enable printing of the currently active window,
        /// without relying on a specific module type. For example, this will obtain a reference to a TagView or a TagHistoricalView if either
        /// of these modules are the currently active one.
        /// </summary>
        /// <returns>A reference to any class that inherits from IPrintable, to enable modules to be printed without relying on a specific module type</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IPrintable GetPrintables()
        {
            Grid windowLayout;

            // Only an active DockingWindow whose content is a Grid can yield a printable. Any
            // other case returns null.
            if ((WindowManagerView?.dockSite?.ActiveWindow is DockingWindow dockingWindow))
            {
                windowLayout = dockingWindow.Content as Grid;
                if (windowLayout == null)
                { 
                    return null;
                }
            }
            else
            {
                return null;
            }

            // Only the first child of the Grid is checked. Its DataContext must implement
            // IPrintable, otherwise the result is null.
            return (windowLayout.Children.OfType<UIElement>().FirstOrDefault() as Control)?.DataContext as IPrintable;
        }

        /// <summary>
        /// Determines if the given module is already open in the MDI workspace.
        /// </summary>
        /// <param name="windowId">The unique identifier of the module to search for.</param>
        /// <param name="modulename">The name of the module to check is already open.</param>
        /// <returns>True if the module is already open or visible.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsWindowOpen(Guid windowId, string modulename)
        {
            _messageLogger.Debug("Searching for module " + modulename);

            // This checks only the tracked list. It does not check whether a view window currently
            // exists.
            var windowExists = _windows.FirstOrDefault(u => u.ModuleName == modulename && u.WindowId == windowId);
            if (windowExists != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Completely resets the layout to back to its default definition and forgets all open modules.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetLayout()
        {
            _messageLogger.Debug("Resetting the window manager layout");

            // The view is reset first and the tracked list is then cleared. This method does not
            // call the modules' dispose delegates itself.
            WindowManagerView.ResetLayout();
            _windows.Clear();
        }

        /// <summary>
        /// Sets the tooltip that displays when the user hovers over the docking window tab in docking mode. This does not change the standard
        /// MDI view mode tooltips.
        /// </summary>
        /// <param name="toolTip">The tooltip to display</param>
        /// <param name="windowId">The unique identifier of the module to associate this tooltip to</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTabToolTip(string toolTip, Guid windowId)
        {
            var dockingWindow = GetDockingWindow(windowId);
            // An unknown windowId leaves everything unchanged and raises no error.
            if (dockingWindow == null)
            {
                return;
            }

            dockingWindow.TabToolTip = toolTip;
            dockingWindow.UpdateLayout();
        }

        /// <summary>
        /// Changes the displayed title of a module that is already open
        /// </summary>
        /// <param name="title">The title to display on its tab in docking mode, and as its window title in the MDI mode</param>
        /// <param name="windowId">The unique identifier of the module to search for</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTitle(string title, Guid windowId, string moduleName)
        {
            var dockingWindow = GetDockingWindow(windowId);

            // An unknown windowId leaves the title unchanged and raises no error.
            if (dockingWindow == null)
            {
                return;
            }

            // Only the docking window's title changes. The title stored in _windows, which Store
            // saves, is not updated.
            dockingWindow.Title = title; 
            dockingWindow.UpdateLayout();
        }

        /// <summary>
        /// Stores the state of all open modules (The WindowId, position, title and the data-bound properties of the module) in the open workspace for
        /// saving to a JSON backup file on the clients laptop - potentially to be reloaded if the app is re-launched. This ensures
        /// the app relaunches to exactly how it looked when it was closed, as if the app had never actually been closed.
        /// </summary>
        /// <returns>A LayoutRoot object, which will later be serialised by the JSON converter into the 'LayoutMode' section of the JSON file.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LayoutRoot Store()
        {
            _messageLogger.Debug("Storing the window manager layout");

            var layout = new LayoutRoot();

            // LayoutMode is true for standard MDI and false for docking mode.
            if (WindowManagerView.LayoutType == WindowLayoutType.StandardMDI)
            {
                layout.LayoutMode = true;
            }
            else
            {
                layout.LayoutMode = false;
            }

            _messageLogger.Debug($"Saving layout. Is already in LayoutMode? {layout.LayoutMode}");

            // Each entry produces one LayoutModule. The order of modules in the layout follows the
            // order in which they were opened.
            foreach (var u in _windows)
            {
                // Entries whose Title is "CustomModuleServices" are never saved, so they are
                // not restored with the layout.
                if (u.Title == "CustomModuleServices")
                {
                    continue;
                }

                // SerializedState is invoked here, before the layout lookup. A module whose window
                // has no layout still has its state delegate called, but it is then skipped.
                var windowData = new LayoutModule
                {
                    ModuleName = u.ModuleName,
                    SerializedState = u.SerializedState.Invoke()
                };

                _messageLogger.Debug("Storing module " + u.ModuleName + " with state " + windowData.SerializedState);

                var windowLayout = WindowManagerView.GetWindowLayout(u.WindowId);
                // A window the view has no layout for is left out of the saved layout entirely.
                if (windowLayout == null) continue;

                windowData.Height = windowLayout.Height;
                windowData.Width = windowLayout.Width;
                windowData.Top = windowLayout.Top;
                windowData.Left = windowLayout.Left;
                // The saved Title is the one stored when the window opened, not from the title currently shown on the
                // window.
                windowData.Title = u.Title;

                layout.Modules.Add(windowData);
            }

            return layout;
        }

        /// <summary>
        /// Gets the MDI workspace to update and redraw itself and any resizing of modules it may need to perform.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateLayout()
        {
            WindowManagerView.UpdateWindowLayout();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Opens a new window in docking mode, containing the module with the associated windowId. This will initialise the module specified
        /// by setting the DataContext of the module user control with the ViewModel of the same name provided by viewactivation. This is an overload
        /// that allows the user to change the default colour of the tab in docking mode.
        /// </summary>
        /// <param name="windowId">The unique identifier of the browser window to open.</param>
        /// <param name="title">The title to display on the tab of the window.</param>
        /// <param name="modulename">The name of the module to open within a user control to display in the docking window.</param>
        /// <param name="serializedState">A delegate function that returns the serialized string version of everything stored in the viewmodel bindings. This serialized state is included in the layout save in the JSON structure.</param>
        /// <param name="viewactivation">A delegate function that returns a new IView, typically initiates the user control and set the DataContext as its own ViewModel.</param>
        /// <param name="top">Sets the top position of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="left">Sets the left position of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="width">Sets the width of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="height">Sets the height of the new window. This is really only used in standard MDI mode, rather than docking mode. However setting this will not affect the module if docking mode is enabled</param>
        /// <param name="dispose">A delegate function to dispose the module, typically ends any timers running within the module</param>
        /// <param name="tabBackColor">Changes the default colour of the docking window tab to this value. Generally not used because the standard colour of grey is better for grouping modules</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateWindowInternal(Guid windowId, string title, string modulename, Func<string> serializedState, Func<IView> viewactivation, double top, double left, double width, double height, Action<Guid> dispose, SolidColorBrush tabBackColor = null)
        {
            _messageLogger.Debug("Activating module " + modulename);

            // check if it's already open - we'll only allow one instance of a module to be open at a time
            if (_windows.FirstOrDefault(u => u.ModuleName == modulename && u.WindowId == windowId) == null)
            {
                _messageLogger.Debug("Create new window " + title);

                // User selected the menu but didn't already have this module open, so create a window for it
                var constructModule = viewactivation();
                // The window is recorded before the view is shown, so a close raised during
                // activation can still find and dispose it.
                _windows.Add(new WindowMetadata(windowId, modulename, title, serializedState, dispose));
                // This overload passes the title unshortened and sets an explicit position and
                // size, unlike the other overloads, which pass no layout.
                WindowManagerView.ActivateWindow(title, windowId, constructModule, null, new WindowLayout(height, width, top, left, string.Empty), tabBackColor, null);
                // WindowActivatedEvent is published only when a new window is created, never when
                // an existing one is brought forward.
                _eventAggregator.GetEvent<WindowActivatedEvent>().Publish(modulename);
            }
            else
            {
                _messageLogger.Debug("Module already created, bringing to the front");

                // container already exists, just bring it forwards
                WindowManagerView.BringToTop(windowId);
            }
        }

        /// <summary>
        /// Opens a new window in docking mode, containing the module with the associated windowId. This will initialise the module specified
        /// by setting the DataContext of the module user control with the ViewModel of the same name provided by viewactivation. This is an overload
        /// that allows the user to change the default colour of the tab in docking mode and removes the tooltip parameter
        /// </summary>
        /// <param name="windowId">The unique identifier of the browser window to open.</param>
        /// <param name="title">The title to display on the tab of the window.</param>
        /// <param name="modulename">The name of the module to open within a user control to display in the docking window.</param>
        /// <param name="serializedState">A delegate function that returns the serialized string version of everything stored in the viewmodel bindings. This serialized state is included in the layout save in the JSON structure.</param>
        /// <param name="viewactivation">A delegate function that returns a new IView, typically initiates the user control and set the DataContext as its own ViewModel.</param>
        /// <param name="dispose">A delegate function to dispose the module, typically ends any timers running within the module</param>
        /// <param name="tabBackColor">Changes the default colour of the docking window tab to this value. Generally not used because the standard colour of grey is better for grouping modules</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateWindowInternal(Guid windowId, string title, string modulename, Func<string> serializedState, Func<IView> viewactivation, Action<Guid> dispose, SolidColorBrush tabBackColor = null, string tabTooltip = null)
        {
            _messageLogger.Debug("Activating module " + modulename);

            // check if it's already open - we'll only allow one instance of a module to be open at a time
            if (_windows.FirstOrDefault(u => u.ModuleName == modulename && u.WindowId == windowId) == null)
            {
                _messageLogger.Debug("Create new window " + title);

                // User selected the menu but didn't already have this module open, so create a window for it
                var constructModule = viewactivation();

                _windows.Add(new WindowMetadata(windowId, modulename, title, serializedState, dispose));

                // Long titles are shortened for the window header and menu. The full title is
                // still stored in _windows and used by Store.
                string display = SetWindowNameForMenu(title);

                // The tooltip argument here is an empty string. The tab tooltip is passed
                // separately as tabTooltip.
                WindowManagerView.ActivateWindow(display, windowId, constructModule, string.Empty, null, tabBackColor, tabTooltip);
                _eventAggregator.GetEvent<WindowActivatedEvent>().Publish(modulename);
            }
            else
            {
                _messageLogger.Debug("Module already created, bringing to the front");

                // container already exists, just bring it forwards
                WindowManagerView.BringToTop(windowId);
            }
        }

        /// <summary>
        /// Opens a new window in docking mode, containing the module with the associated windowId. This will initialise the module specified
        /// by setting the DataContext of the module user control with the ViewModel of the same name provided by viewactivation. This is an overload
        /// that does not change the default colour of the tab in docking mode.
        /// </summary>
        /// <param name="windowId">The unique identifier of the browser window to open.</param>
        /// <param name="title">The title to display on the tab of the window.</param>
        /// <param name="tooltip">The tab tooltip to display when the mouse hovers over a tab in docking mode </param>
        /// <param name="modulename">The name of the module to open within a user control to display in the docking window.</param>
        /// <param name="serializedState">A delegate function that returns the serialized string version of everything stored in the viewmodel bindings. This serialized state is included in the layout save in the JSON structure.</param>
        /// <param name="viewactivation">A delegate function that returns a new IView, typically initiates the user control and set the DataContext as its own ViewModel.</param>
        /// <param name="dispose">A delegate function to dispose the module, typically ends any timers running within the module</param>
        /// <param name="tabBackColor">Changes the default colour of the docking window tab to this value. Generally not used because the standard colour of grey is better for grouping modules</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateWindowInternal(Guid windowId, string title, string tooltip, string modulename, Func<string> serializedState, Func<IView> viewactivation, Action<Guid> dispose, SolidColorBrush tabBackColor = null)
        {
            _messageLogger.Debug("Activating module " + modulename);

            // check if it's already open - we'll only allow one instance of a module to be open at a time
            if (_windows.FirstOrDefault(u => u.ModuleName == modulename && u.WindowId == windowId) == null)
            {
                _messageLogger.Debug("Create new window " + title);

                // User selected the menu but didn't already have this module open, so create a window for it
                var constructModule = viewactivation();
                _windows.Add(new WindowMetadata(windowId, modulename, title, serializedState, dispose));

                string display = SetWindowNameForMenu(title);

                // Here the caller's tooltip is passed in the position that the other overload
                // fills with an empty string, and the tab tooltip is left null.
                WindowManagerView.ActivateWindow(display, windowId, constructModule, tooltip, null, tabBackColor, null);
                _eventAggregator.GetEvent<WindowActivatedEvent>().Publish(modulename);
            }
            else
            {
                _messageLogger.Debug("Module already created, bringing to the front");

                // container already exists, just bring it forwards
                WindowManagerView.BringToTop(windowId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisableStandardMode()
        {
            _messageLogger.Debug("Switching to docking mode");
            if (WindowManagerView == null)
            {
                return;
            }

            // In docking mode the cascade and tile commands are deactivated, because those
            // arrangements apply to the standard MDI workspace. Only the standard-mode command
            // stays active.
            WindowManagerView.LayoutType = WindowLayoutType.TabbedWindows;
            _cascadeWindowsCommand.IsActive = false;
            _tileHorizontallyCommand.IsActive = false;
            _tileVerticallyCommand.IsActive = false;
            _standardModeCommand.IsActive = true;
            _dockingModeCommand.IsActive = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableStandardMode()
        {
            _messageLogger.Debug("Go back to standard mode when closing all combine harvester modules");
            if (WindowManagerView == null)
            {
                return;
            }

            // In standard mode the cascade, tile and docking-mode commands become active, and the
            // standard-mode command is deactivated.
            WindowManagerView.LayoutType = WindowLayoutType.StandardMDI;
            _cascadeWindowsCommand.IsActive = true;
            _tileHorizontallyCommand.IsActive = true;
            _tileVerticallyCommand.IsActive = true;
            _dockingModeCommand.IsActive = true;
            _standardModeCommand.IsActive = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateMenuItems()
        {
            _messageLogger.Debug("Creating the window layout menu items");

            // Each command is created with its initial IsActive state and an Alt shortcut, then
            // added to the Window menu. Only the standard-mode command starts active.
            _dockingModeCommand = new DelegateCommand<object>(OnDockingMode);
            _dockingModeCommand.IsActive = false;
            var inputbindings = new InputBinding(_dockingModeCommand, new KeyGesture(Key.T, ModifierKeys.Alt));
            _menubar.Add("Window", "Docking mode", _dockingModeCommand, inputbindings, MenubarCategory.View, null, "Switches the workspace to docking mode");

            _standardModeCommand = new DelegateCommand<object>(OnStandardMode);
            _standardModeCommand.IsActive = true;
            inputbindings = new InputBinding(_standardModeCommand, new KeyGesture(Key.F, ModifierKeys.Alt));
            _menubar.Add("Window", "Switch layout mode", _standardModeCommand, inputbindings, MenubarCategory.View, null, "Switch between MDI and docking view modes");

            _tileHorizontallyCommand = new DelegateCommand<object>(OnTileHorizontally);
            _tileHorizontallyCommand.IsActive = false;
            inputbindings = new InputBinding(_tileHorizontallyCommand, new KeyGesture(Key.H, ModifierKeys.Alt));
            _menubar.Add("Window", "Horizontal tile", _tileHorizontallyCommand, inputbindings, MenubarCategory.View, null, "Arranges all windows in a horizontal tile view");

            _tileVerticallyCommand = new DelegateCommand<object>(OnTileVertically);
            _tileVerticallyCommand.IsActive = false;
            inputbindings = new InputBinding(_tileVerticallyCommand, new KeyGesture(Key.V, ModifierKeys.Alt));
            _menubar.Add("Window", "Vertical tile", _tileVerticallyCommand, inputbindings, MenubarCategory.View, null, "Arranges all windows in a vertical tile view");

            _cascadeWindowsCommand = new DelegateCommand<object>(OnCascadeWindows);
            _cascadeWindowsCommand.IsActive = false;
            inputbindings = new InputBinding(_cascadeWindowsCommand, new KeyGesture(Key.C, ModifierKeys.Alt));
            _menubar.Add("Window", "Cascade tool windows", _cascadeWindowsCommand, inputbindings, MenubarCategory.View, null, "Arranges all tool windows in a cascade view");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CascadeWindows(string value)
        {
            _messageLogger.Debug("Cascading windows");
            if (WindowManagerView == null)
            {
                return;
            }

            WindowManagerView.TileCascade();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TileHorizontally(string value)
        {
            _messageLogger.Debug("Tiling windows horizontally");
            if (WindowManagerView == null)
            {
                return;
            }

            WindowManagerView.TileHorizontally();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TileVertically(string value)
        {
            _messageLogger.Debug("Tiling windows vertically");
            if (WindowManagerView == null)
            {
                return;
            }

            WindowManagerView.TileVertically();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ExtendedDocumentWindow GetDockingWindow(Guid windowId)
        {
            // Only DocumentWindows are searched. A window that is not an ExtendedDocumentWindow
            // with a matching WindowId is not found, and null is returned.
            foreach (var window in windowManagerView.dockSite.DocumentWindows)
            {
                if (window is ExtendedDocumentWindow extendedWindow)
                {
                    if (extendedWindow.WindowId == windowId)
                    {
                        return extendedWindow;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Shortens the length of the header in MDI window border and menu options when the window has a long title.
        /// Titles longer than 31 characters keep their beginning and end with a separator in between, for example
        /// a title ending in a Guid such as
        /// Basic Station Button Mapper {d22d1168-e842-4c26-b46a-414cbc894a0d}
        /// only keeps its first characters and the closing end of the Guid.
        /// </summary>
        /// <param name="windowTitle">The title on the menu item, or title of the window bar if in standard MDI mode</param>
        /// <returns>The shortened title, or the title itself when it is short enough</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string SetWindowNameForMenu(string windowTitle)
        {
            // A null or empty title is returned as it is, so callers may pass null.
            if (string.IsNullOrEmpty(windowTitle))
            {
                return windowTitle;
            }

            // Titles of up to 31 characters are shown as they are; only longer ones are shortened
            // below.
            if (windowTitle.Length <= 31)
            {
                return windowTitle;
            }

            try
            {
                int length;
                int index;
                // A title ending in "}" keeps its first 21 characters and its last 3. For "Basic
                // Station Button Mapper {d22d1168-e842-4c26-b46a-414cbc894a0d}" (66 characters),
                // the result is "Basic Station Button " + " ... " + "0d}".
                if (windowTitle.EndsWith("}"))
                {
                    length = 21;
                    index = windowTitle.Length - 3;
                }
                else
                {
                    // Otherwise the first 16 characters are kept, followed by everything from the
                    // first "{" onward. If there is no "{", or it is the first character, the last
                    // 8 characters are kept instead. A 40-character title with no brace becomes
                    // its first 16 characters + " ... " + its last 8.
                    length = 16;
                    index = windowTitle.IndexOf('{');
                    if (index <= 0)
                    {
                        index = windowTitle.Length - 8;
                    }
                }

                // The title is always longer than 31 characters here, so both prefix lengths fit
                // inside it.
                return windowTitle.Substring(0, length) + " ... " + windowTitle.Substring(index);
            }
            catch
            {
                // If anything throws, the full title is shown rather than failing to open the
                // window.
                return windowTitle;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWindowClosing(object sender, WindowEventArgs e)
        {
            _messageLogger.Debug("Closing window " + e.Title);

            // A window is matched by windowId alone, unlike activation, which also checks the
            // module name.
            var window = _windows.FirstOrDefault(u => u.WindowId == e.WindowId);
            // Windows that are not tracked, such as ones already removed, are ignored, so each
            // dispose delegate runs at most once.
            if (window == null)
            {
                return;
            }

            // The module's dispose delegate runs before the entry is removed, so it still receives
            // the id of a window that is tracked.
            window.DisposeMethod?.Invoke(e.WindowId);
            _windows.Remove(window);

            _messageLogger?.Debug("Window removed from the window manager");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDockingMode(object value)
        {
            DisableStandardMode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStandardMode(object value)
        {
            EnableStandardMode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTileHorizontally(object value)
        {
            // The menu command parameter is not used. The tile and cascade helpers receive an
            // empty string.
            TileHorizontally(string.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTileVertically(object value)
        {
            TileVertically(string.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCascadeWindows(object value)
        {
            CascadeWindows(string.Empty);
        }
        #endregion
    }
}
