namespace Core.Modules.CustomParameterBrowser {
    using Unity;
    using CustomizeWindow = Core.UserControls.Dialogs.CustomParameterNamingWindow;
    using VO = Core.Lib.Events.ParameterEventArgs;

    /// <summary>
    /// Module that manages custom parameter browser windows.
    /// It provides functionality to create, open, save, close and dispose custom parameter windows.
    /// </summary>
    [Microsoft.Practices.Prism.Modularity.Module(ModuleName = "CustomParameterBrowserModule")]
    public partial class CustomParameterBrowserModule : Core.Lib.BaseClass.ModuleBase {
        #region Public Methods

        /// <summary>
        /// Asks to save every open custom parameter window and forgets them.
        /// </summary>
        /// <returns>Always <see langword="true"/>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool CanClose() {
            // Every window still in the open list is asked to save before the list is cleared; the
            // list is cleared whatever the answers are.
            for (var i = 0; i < SSX0AgUCb0.Count; i++) {
                SSX0AgUCb0[i].AskToSaveCustomWindow();
            }

            // After clearing, DisposeCustomView finds no entry to remove for these views, so it
            // only saves, cleans up and disposes.
            SSX0AgUCb0.Clear();

            return true;
        }

        /// <summary>
        /// Sets up the commands and menu items of the module.
        /// </summary>
        /// <remarks>
        /// If the window manager is available, its action to launch a new
        /// custom parameter browser window is set as well.
        /// </remarks>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Initialize() {
            SetupCommands();

            // Only a WindowManagerViewModel exposes LaunchNewCustomWindow; other window managers
            // get the commands and menu items but no launch hook.
            if (YtP0hHS9V9 is Core.Modules.WindowManager.WindowManagerViewModel customWindowManager) {
                customWindowManager.LaunchNewCustomWindow = OnLaunchNewCustomWindow;
            }
        }

        /// <summary>
        /// Opens a Custom Parameter Window.
        /// </summary>
        /// <param name="path">The path to the custom file that describes the layout of the window.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OpenCustomParameterWindow(string path) {
            string serializedWindow = new Core.Modules.WorkSpace.WorkspaceFileReaderWriter()
                .ReadFromFile(path);

            var customViewModel = CreateCustomViewModel();
            // The layout read from the file is applied to the view model before the view is
            // created and registered.
            customViewModel.SerializedState = serializedWindow;
            CreateCustomView(customViewModel);

            // Windows opened from a file use OnCustomWindowClosed as their close action, while new
            // and copied windows use the view model's Dispose.
            YtP0hHS9V9.Activate(customViewModel.WindowId, customViewModel.WindowTitle, ModuleName,
                () => customViewModel.SerializedState, () => customViewModel.View, OnCustomWindowClosed, null);
        }

        /// <summary>
        /// Opens a Custom Parameter Window via Workspaces.
        /// </summary>
        /// <param name="serializedState">The state of the module from the serializer.</param>
        /// <param name="serializationfunction"> The function that will serialize this view.</param>
        /// <remarks>
        /// Build the parameter view and create and the serialized state.
        /// </remarks>
        /// <returns>The view of this module.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Core.Lib.Interface.IView StartUp(string serializedState, ref System.Func<string> serializationfunction) {
            var customViewModel = CreateCustomViewModel();

            // The state is set before the view is created and registered, matching
            // OpenCustomParameterWindow.
            customViewModel.SerializedState = serializedState;

            var customview = CreateCustomView(customViewModel);

            // The workspace serializer reads the state through this delegate, so it reflects the
            // view model's state at save time rather than at startup.
            serializationfunction = () => customViewModel.SerializedState;
            return customview;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Sets up commands, inputbindings and Menu Items.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetupCommands() {
            rvr0fTDchS.Debug(ModuleName + " Setting up the new custom window command.");

            // Commands
            OFp0Sd60Gl = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExecuteNewCustomWindow)
            {
                IsActive = true,
            };

            // This command opens a file, but it is bound to Alt+W and added to the menu as
            // CloseButton.
            SZD0RUNcep = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ExecuteOpenCustomWindow)
            {
                IsActive = true,
            };

            // InputBindings
            var newCusParemInputbinding = new System.Windows.Input.InputBinding(OFp0Sd60Gl as System.Windows.Input.ICommand,
                                                               new System.Windows.Input.KeyGesture(System.Windows.Input.Key.N, System.Windows.Input.ModifierKeys.Control));

            var closeCusParamInputbinding = new System.Windows.Input.InputBinding(SZD0RUNcep as System.Windows.Input.ICommand,
                                                          new System.Windows.Input.KeyGesture(System.Windows.Input.Key.W, System.Windows.Input.ModifierKeys.Alt));

            // Menu Items
            vPM0Gl1Ai8.Add("File", "WindowOption_NewCustomWindow", OFp0Sd60Gl, newCusParemInputbinding, Core.Lib.Interface.MenubarCategory.Start, null, "Open a new custom parameter window.");

            rvr0fTDchS.Debug(ModuleName + " Setting up the open custom window command.");

            vPM0Gl1Ai8.Add("File", "CloseButton", SZD0RUNcep, closeCusParamInputbinding, Core.Lib.Interface.MenubarCategory.Item, null, "Close the window.");
        }

        /// <summary>
        /// Creates a new Custom Parameter Set view model and subscribes
        /// for the <see cref="CustomParameterSetViewModel.CopyWindow"/> event.
        /// </summary>
        /// <returns>The New <see cref="CustomParameterSetViewModel"/>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private CustomParameterSetViewModel CreateCustomViewModel() {
            // Each call resolves a view model from the container, so the CopyWindow handler is
            // added once to each instance.
            var customViewModel = CqK0Vmx2ok.Resolve<CustomParameterSetViewModel>();
            customViewModel.CopyWindow += OnCopyWindow;
            return customViewModel;
        }

        /// <summary>
        /// Sends the <see cref="VO.Parameters"/> to a new Custom
        /// Parameter Set.
        /// </summary>
        /// <param name="sender">The object that is calling this method.</param>
        /// <param name="args">The <see cref="VO.Parameters"/> to be added.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCopyWindow(object sender, VO args) {
            string name = null;

            rvr0fTDchS.Debug(ModuleName + " Creating new custom parameter view.");

            var customViewModel = CreateCustomViewModel();
            var customview = CreateCustomView(customViewModel);
            // The view is already registered as open before the naming dialog is shown; if the
            // dialog is cancelled, it is disposed without being activated.
            customview.Initialize();

            // Only ParameterDTO entries are copied; other ParameterBaseDTO types in the event args
            // are skipped.
            foreach (Core.Lib.BaseClass.ParameterBaseDTO parameter in args.Parameters) {
                if (parameter is Core.Lib.BaseClass.ParameterDTO p) {
                    var paramdata = new ParameterData();
                    // Each copied parameter gets a fresh ParameterData, so no parameter data
                    // object is shared with the source window.
                    customViewModel.AddParameter(p.SourceName, p.Type, p.Group, p.Index, paramdata, false, false, p.IsBluetoothParam);
                }
            }

            customViewModel.RefreshButtonAccessibility();

            // The dialog is owned by the main window, so CenterOwner places it over that window.
            var popup = new CustomizeWindow(Core.Lib.Utils.Helpers.MainWindow)
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };

            bool? wasCustomNameSelected = popup.ShowDialog();

            // ShowDialog returns null or false when the dialog is cancelled; in that case no
            // window is activated.
            if (wasCustomNameSelected.HasValue) {
                if (wasCustomNameSelected.Value) {
                    if (popup.IsUseDefaultName) {
                        name = fib0v7suqx.GetTranslation("WorkspaceDefaultName");
                    } else {
                        name = popup.Nameofwindow;

                        // An empty or null name falls back to the translated default name, just as
                        // when the default name is chosen.
                        if (string.IsNullOrEmpty(name)) {
                            name = fib0v7suqx.GetTranslation("WorkspaceDefaultName");
                        }
                    }

                    customViewModel.WindowTitle = name;
                    // The title must be set before Activate, because Activate receives the title
                    // value at that moment.
                    YtP0hHS9V9.Activate(customViewModel.WindowId, customViewModel.WindowTitle, ModuleName,
                                                                () => customViewModel.SerializedState, () => customview,
                                                                customViewModel.Dispose, null);
                }
            }

            if (wasCustomNameSelected != true) {
                DisposeCustomView(customview);
            }
        }

        /// <summary>
        /// Releases the custom window Commands.
        /// </summary>
        /// <param name="windowId">The WindowId of the closed window.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCustomWindowClosed(System.Guid windowId) {
            // Both module commands are set to null when any window opened from a file closes.
            OFp0Sd60Gl = null;
            SZD0RUNcep = null;
        }

        /// <summary>
        /// Disposes a Custom Parameter view and removes it from the open views.
        /// </summary>
        /// <returns>Always <see langword="null"/>.</returns>
        /// <param name="view">The view to dispose.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object DisposeCustomView(Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2 view) {
            if (view == null) {
                return null;
            }

            // Column details are saved before the view is unregistered and cleaned up, while the
            // view still holds its columns.
            view.SaveColumnDetails();

            // Only the first matching entry is removed; the same view is added once per
            // CreateCustomView call, so one entry belongs to it.
            for (int i = 0; i < SSX0AgUCb0.Count; i++) {
                if (SSX0AgUCb0[i] == view) {
                    SSX0AgUCb0.RemoveAt(i);
                    break;
                }
            }

            // The user is asked to save after removal from the open list, so CanClose will not ask
            // again for a window that is already being disposed.
            view.AskToSaveCustomWindow();
            view.CleanUp();

            // The view model is reached through DataContext, so it is disposed only if the view's
            // DataContext implements IDisposable.
            if (view.DataContext is System.IDisposable parameterViewModel) {
                parameterViewModel.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Gets the view of the view model and registers it as an open custom view.
        /// </summary>
        /// <param name="customViewModel">The custom parameter set view model.</param>
        /// <returns>The <see cref="Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2"/>, or <see langword="null"/> if there is none.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2 CreateCustomView(CustomParameterSetViewModel customViewModel) {
            var customView = customViewModel?.View as Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2;

            // A view model without a ParameterBrowserView_V2 view is not registered, so callers
            // may get null here.
            if (customView == null) {
                return null;
            }

            SSX0AgUCb0.Add(customView);
            // Each registered view gets a dispose action that runs DisposeCustomView on itself,
            // which unregisters it from the open list.
            customView.Dispose = () => DisposeCustomView(customView);

            return customView;
        }

        /// <summary>
        /// A handler function for creating new windows.
        /// </summary>
        /// <param name="a">Unused.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnLaunchNewCustomWindow(object a) {
            CreateNewCustomWindow();
        }

        /// <summary>
        /// Creates ands opens a new custom window.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateNewCustomWindow() {
            string name = null;

            // Form data for this module is cleared before the new window is built.
            ywX027tSKc.PublishFormData(ModuleName, null);

            rvr0fTDchS.Debug(ModuleName + " Creating new custom parameter view.");

            var customViewModel = CreateCustomViewModel();
            var customview = CreateCustomView(customViewModel);
            // This line assumes that CreateCustomView returned a view; a null result would throw
            // here.
            customview.Initialize();

            var popup = new CustomizeWindow(Core.Lib.Utils.Helpers.MainWindow)
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };

            bool? wasCustomNameSelected = popup.ShowDialog();

            // This check behaves the same as the nested checks in OnCopyWindow: only an explicit
            // true activates the window.
            if (wasCustomNameSelected.HasValue && wasCustomNameSelected.Value) {
                if (popup.IsUseDefaultName) {
                    name = fib0v7suqx.GetTranslation("WorkspaceDefaultName");
                } else {
                    name = popup.Nameofwindow;

                    if (string.IsNullOrEmpty(name)) {
                        name = fib0v7suqx.GetTranslation("WorkspaceDefaultName");
                    }
                }

                customViewModel.WindowTitle = name;
                YtP0hHS9V9.Activate(customViewModel.WindowId, customViewModel.WindowTitle, ModuleName,
                                         () => customViewModel.SerializedState, () => customview,
                                        customViewModel.Dispose, null);
            } else {
                DisposeCustomView(customview);
            }
        }

        /// <summary>
        /// Executes the <see cref="OFp0Sd60Gl"/> (CustomParameterWindow-New) command.
        /// </summary>
        /// <param name="a">Unused.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteNewCustomWindow(object a) {
            CreateNewCustomWindow();
        }

        /// <summary>
        /// Executes the <see cref="SZD0RUNcep"/> command, which lets the user pick
        /// a custom file and opens it in a Custom Parameter Window.
        /// </summary>
        /// <param name="a">Unused.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteOpenCustomWindow(object a) {
            var ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.CheckFileExists = true;
            ofd.Multiselect = false;
            // The filter shows only *.custom files, and CheckFileExists rejects typed paths that
            // do not exist.
            ofd.Filter = fib0v7suqx.GetTranslation("CustomParamSetFilter") + " (*.custom)|*.custom";

            var r = ofd.ShowDialog();

            // ShowDialog returns a bool?, so comparing with true treats both cancel and null as no
            // selection.
            if (r == true) {
                OpenCustomParameterWindow(ofd.FileName);
            }
        }

        #endregion Private Methods
    }
}
