/*
 * Manages custom parameter windows. Each window is a view model resolved from the container, and
 * its ParameterBrowserView_V2 view stays in the _customParameterBrowser tracking list until it is
 * disposed, cancelled or the module closes. A window is created in one of four ways: empty through
 * a naming dialog, from a file chosen in an open dialog, restored by StartUp from serialized
 * state, or as a copy raised by a view model's CopyWindow event. Every view model made here is
 * subscribed to CopyWindow, and every view is tracked before it is shown, so a cancelled dialog
 * must undo both. Each opened window is handed to the window manager with a function returning its
 * current serialized state and a cleanup callback.
 */
#region using

using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser.Views;
using Core.Modules.WindowManager;
using Core.Modules.WorkSpace;
using Core.Services;
using Core.UserControls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Microsoft.Win32;
using System;
using System.Windows.Input;

#endregion using

namespace Core.Modules.CustomParameterBrowser
{
    [Module(ModuleName = nameof(CustomParameterBrowserModule))]
    public partial class CustomParameterBrowserModule : ModuleBase
    {
        
        /// <summary>
        /// Shows the save prompt for every tracked window, then empties the list. Closing is never
        /// vetoed, because the result is always true.
        /// </summary>
        public override bool CanClose()
        {
            foreach (var window in _customParameterBrowser)
            {
                window.AskToSaveCustomWindow();
            }

            _customParameterBrowser.Clear();
            return true;
        }

        public override void Initialize()
        {
            InitBehaviour();

            // Only a concrete WindowManagerViewModel gets the launch delegate. New empty windows
            // can still be opened from the menu command.
            if (WindowManager is WindowManagerViewModel ctx)
            {
                ctx.LaunchNewCustomWindow = OpenAddCustomParameterDialog;
            }
        }

        public void OpenCustomParameterWindow(string path)
        {
            var customParameterSet = new WorkspaceFileReaderWriter().ReadFromFile(path);
            // If the read result is not a string, the view model starts with a null serialized
            // state.
            string serializedState = customParameterSet as string;

            var customViewModel = CreateCustomParameterViewModel();
            customViewModel.SerializedState = serializedState;
            SetupCustomParameterView(customViewModel);

            // The closure reads SerializedState when it is called, so later saves include edits
            // made after opening. Closing this window calls CleanUpWindow rather than disposing
            // the view model.
            WindowManager.Activate(customViewModel.WindowId, customViewModel.WindowTitle, ModuleName, () => customViewModel.SerializedState, () => (IView)customViewModel.View, CleanUpWindow);
        }

        /// <summary>
        /// The ref parameter is replaced with a function that reads the view model's current state,
        /// so the caller can serialize the window later. The returned view is null when the view
        /// model's view is not a ParameterBrowserView_V2.
        /// </summary>
        public override IView StartUp(string serializedState, ref Func<string> serializationfunction)
        {
            var customViewModel = CreateCustomParameterViewModel();
            customViewModel.SerializedState = serializedState;
            var window = SetupCustomParameterView(customViewModel);
            serializationfunction = () => customViewModel.SerializedState;

            return window;
        }

        #region Private Methods        
        /// <summary>
        /// OpenCommand (Ctrl+N, CreateWindow category) starts the naming dialog for an empty
        /// window. SaveAsCommand (Alt+W, OpenFile category) runs SaveAsExecute, which loads a saved
        /// file.
        /// </summary>
        private void InitBehaviour()
        {
            Logger.Debug(ModuleName + ": InitBehaviour open command");
            OpenCommand = new DelegateCommand<object>(OpenExecute);
            OpenCommand.IsActive = true;

            InputBinding newCommandWindow = new InputBinding(OpenCommand, new KeyGesture(Key.N, ModifierKeys.Control));
            Menubar.Add(Utility.MainView, Utility.CustomParameterFileIcon, OpenCommand, newCommandWindow, MenubarCategory.CreateWindow, null, Utility.NewCustomParameterWindow);

            Logger.Debug(ModuleName + ": InitBehaviour open file command");
            SaveAsCommand = new DelegateCommand<object>(SaveAsExecute);
            SaveAsCommand.IsActive = true;

            InputBinding exitApplication = new InputBinding(SaveAsCommand, new KeyGesture(Key.W, ModifierKeys.Alt));
            Menubar.Add(Utility.MainView, Utility.OpenCustomParameterFileIcon, SaveAsCommand, exitApplication, MenubarCategory.OpenFile, null, Utility.OpenCustomParameterWindow);
        }

        /// <summary>
        /// Because of this subscription, any window, including a copy, can itself be copied. Paths
        /// that discard the view model unsubscribe again.
        /// </summary>
        private CustomParameterSetViewModel CreateCustomParameterViewModel()
        {
            var viewmodel = Container.Resolve<CustomParameterSetViewModel>();
            viewmodel.CopyWindow += CreateCustomParameterCopyWindow;
            return viewmodel;
        }

        /// <summary>
        /// The copy is built and filled with parameters before the naming dialog is shown. If the
        /// dialog is cancelled, the copy is removed from the tracking list and released.
        /// </summary>
        private void CreateCustomParameterCopyWindow(object sender, ParameterEventArgs e)
        {
            string newWindowName = string.Empty;
            Logger.Debug(ModuleName + ": CreateCustomParameterCopyWindow");
            var newCustomParameterSetViewModel = CreateCustomParameterViewModel();
            var newCustomParameterView = SetupCustomParameterView(newCustomParameterSetViewModel);
            newCustomParameterView.Initialize();

            //copy all the paramaters
            foreach (var parameter in e.Parameters)
            {
                // Entries that are not a ParameterDTO are skipped. Each copied entry takes over
                // name, type, group and index but gets its own new ParameterData.
                var parameterDTO = parameter as ParameterDTO;
                if (parameterDTO == null) continue;
                var indexer = new ParameterData();
                newCustomParameterSetViewModel.AddParameter(parameterDTO.SourceName, parameterDTO.Type, parameterDTO.Group, parameterDTO.Index, indexer);

            }

            // Button states are refreshed once, after all parameters are added.
            newCustomParameterSetViewModel.RefreshButtonAccessibility();

            var dlg = new CustomParameterNamingWindow(Helpers.MainWindow)
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };
            var result = dlg.ShowDialog();
            if (result == true)
            {
                // A blank name falls back to the localized default title. For example, an empty
                // Nameofwindow with IsUseDefaultName false still gives the default.
                if (dlg.IsUseDefaultName || string.IsNullOrEmpty(dlg.Nameofwindow))
                {
                    newWindowName = Helpers.Resolve<ILocalizationProvider>().GetTranslation(Utility.LocalizationComposerHost);
                }
                else
                {
                    newWindowName = dlg.Nameofwindow;
                }

                //change the name of the copy
                newCustomParameterSetViewModel.WindowTitle = newWindowName;
                //open in a new winow
                WindowManager.Activate(newCustomParameterSetViewModel.WindowId, newCustomParameterSetViewModel.WindowTitle, ModuleName, () => newCustomParameterSetViewModel.SerializedState, () => newCustomParameterView, newCustomParameterSetViewModel.Dispose);
            }
            else
            {
                // Setup is undone step by step. The view leaves the tracking list, and the
                // subscription is dropped so the discarded view model no longer holds the module's
                // handler. Then the view and its view model are released.
                _customParameterBrowser.Remove(newCustomParameterView);
                newCustomParameterSetViewModel.CopyWindow -= CreateCustomParameterCopyWindow;
                newCustomParameterView.CleanUp();
                (newCustomParameterView.DataContext as IDisposable)?.Dispose();
            }
        }


        /// <summary>
        /// Cleanup callback for windows opened from a file. It clears both command fields and
        /// ignores the window id.
        /// </summary>
        private void CleanUpWindow(Guid guid)
        {
            OpenCommand = null;
            SaveAsCommand = null;
          
        }
        /// <summary>
        /// The parameter is unused; it is required by the launch delegate.
        /// </summary>
        /// <param name="p"></param>
        private void OpenAddCustomParameterDialog(object p)
        {
            OpenAddCustomParameterDialog();
        }
        /// <summary>
        /// The view is created and tracked before the user names it. A cancelled dialog removes it
        /// from the tracking list and releases it without ever opening a window.
        /// </summary>
        private void OpenAddCustomParameterDialog()
        {
            // The module name is published through the event aggregator before the window is
            // built.
            _eventAgg.PublishFormData(ModuleName);
            Logger.Debug(ModuleName + ": OpenAddCustomParameterDialog");

            var customViewModel = CreateCustomParameterViewModel();
            var customview = SetupCustomParameterView(customViewModel);
            customview.Initialize();

            string customNameConstant = string.Empty;
            var dlg = new CustomParameterNamingWindow(Helpers.MainWindow)
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };
            var result = dlg.ShowDialog();
            if (result == true)
            {
               
                // Same naming rule as for copies.
                if (dlg.IsUseDefaultName || string.IsNullOrEmpty(dlg.Nameofwindow))
                {
                    customNameConstant = Helpers.Resolve<ILocalizationProvider>().GetTranslation(Utility.LocalizationComposerHost);
                    
                }
                else
                {
                    customNameConstant = dlg.Nameofwindow;
                }
                
                customViewModel.WindowTitle = customNameConstant;
                // Unlike a window opened from a file, closing this one disposes the view model
                // directly.
                WindowManager.Activate(customViewModel.WindowId, customViewModel.WindowTitle, ModuleName, () => customViewModel.SerializedState, () => customview, customViewModel.Dispose);
            }
            else
            {
                _customParameterBrowser.Remove(customview);
                customViewModel.CopyWindow -= CreateCustomParameterCopyWindow;
                customview.CleanUp();
                (customview.DataContext as IDisposable)?.Dispose();
            }

        }
        private ParameterBrowserView_V2 SetupCustomParameterView(CustomParameterSetViewModel customViewModel)
        {
            // The casts give null when the view model is null or its view is another type. Nothing
            // is tracked then, and callers receive null.
            ParameterBrowserView_V2 customView = customViewModel?.View as ParameterBrowserView_V2;

            if (customView == null) return null;
            _customParameterBrowser.Add(customView);
            // Whoever invokes the view's Dispose delegate runs this module's Dispose, which also
            // removes the view from the tracking list.
            customView.Dispose = () => Dispose(customView);

            return customView;
        }

        private void OpenExecute(object p)
        {
            OpenAddCustomParameterDialog();
        }

        // for opening the window from a previous session
        private void SaveAsExecute(object p)
        {
            // Allows only one existing file, filtered by a localized label followed by the custom
            // parameter extension filter.
            var dialog = new OpenFileDialog()
            {
                CheckFileExists = true,
                Multiselect = false,
                Filter = Helpers.Resolve<ILocalizationProvider>().GetTranslation(Utility.LocalizationCommonCustomParameter) + Constants.FileExtCustomParameterFilter,
            };

            if (dialog.ShowDialog() == true)
            {
                OpenCustomParameterWindow(dialog.FileName);
            }
        }
        /// <summary>
        /// Removes the view from the tracking list, shows its save prompt, cleans it up and
        /// disposes its DataContext when that is disposable. The result is always null.
        /// </summary>
        private object Dispose(ParameterBrowserView_V2 obj)
        {
            foreach (var window in _customParameterBrowser)
            {
                if (window == obj)
                {
                    _customParameterBrowser.Remove(obj);
                    // Breaking right after the removal stops the foreach from moving on over the
                    // collection it has just changed.
                    break;
                }
            }
            // A view that was not in the list is still prompted, cleaned up and disposed; only a
            // null view skips this.
            if (obj != null)
            {
                obj.AskToSaveCustomWindow();
                obj.CleanUp();
                if (obj.DataContext is IDisposable disposed)
                {
                    disposed.Dispose();
                    return null;
                }
            }
            return null;
        }


        #endregion Private Methods

    }
}
