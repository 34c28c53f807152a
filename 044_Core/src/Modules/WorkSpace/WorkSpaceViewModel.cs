/*
 * Saves and restores the application's workspace: the main window's geometry, the window manager's
 * layout, and the state of modules that registered a serializer. Restoring reads a file through
 * FileReaderWriter and deserializes a WorkSpaceModel. It then applies the geometry to the shell
 * window and starts each layout module from the module catalog, activating its view in the window
 * manager, and then starts the external modules. Storing runs the other way: it captures the
 * geometry, takes the layout from the window manager, calls every registered serializer,
 * serializes the model, writes it, and records the path in settings. Initialize must run before
 * any restore, launch or Store, and FileReaderWriter must be set before files are read or written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.UsageAnalytics;
using Core.Utils;
using Core.Lib.BaseClass;
using Core.Lib.Utils;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Unity;
using Microsoft.Win32;

namespace Core.Modules.WorkSpace
{
	public class WorkSpaceViewModel : IWorkSpaceManager, IWorkSpaceLoader
	{
		private readonly IMenuBar _menuBar;
		/// <summary>
		/// Serializers added through Register. Entries are only appended and never removed, so a
		/// module that registers twice is written twice on each save.
		/// </summary>
		private readonly List<SerializableModule> _externalElements;
		private readonly IShell _shell;
		private readonly IUnityContainer _unitycontainer;
		private readonly IUsageAnalyticsCollector _usageAnalyticsCollector;
		private readonly IWindowManager _winManager;
		/// <summary>
		/// Stays null until Initialize resolves it from the container; every module launch and
		/// restore looks modules up through it.
		/// </summary>
		private IModuleInstanceCatalog _modulesCatalog;
		private DelegateCommand<object> _openCommand;
		private DelegateCommand<object> _openSettingsCommand;
		private DelegateCommand<object> _saveDefaultCommand;
		private DelegateCommand<object> _saveCommand;
		/// <summary>
		/// A successful restore replaces this object. StoreLayout instead changes it in place and
		/// then serializes it, so it always reflects the last restore or save.
		/// </summary>
		private WorkSpaceModel _workspaceModel;

		public WorkSpaceViewModel(IWindowManager win, IUnityContainer unitycontainer, IMenuBar menuBar, IShell shell, IUsageAnalyticsCollector usageAnalyticsCollector)
		{
			_winManager = win;
			_menuBar = menuBar;
			_workspaceModel = new WorkSpaceModel();
			_externalElements = new List<SerializableModule>();
			_unitycontainer = unitycontainer;
			_shell = shell;
			_usageAnalyticsCollector = usageAnalyticsCollector;
		}

		public IWorkspaceFileReaderWriter FileReaderWriter { get; set; }

		/// <summary>
		/// Gives the model a fresh LayoutRoot so that the cast and Clear in RestoreLayout work even
		/// before any file has been loaded.
		/// </summary>
		public void Initialize()
		{
			_workspaceModel.Layout = new LayoutRoot();
			InitializeMenuBar();
			_modulesCatalog = _unitycontainer.Resolve<IModuleInstanceCatalog>();
		}

	    /// <summary>
	    /// Starts the module without opening a window; the returned view and any state delegate the
	    /// module sets are discarded.
	    /// </summary>
	    public void LaunchModuleSilently(string modulename, string serializedstate)
	    {
	        Func<string> state = () => string.Empty;
	        LaunchCustomModule(modulename, serializedstate, ref state);
	    }

	    /// <summary>
	    ///     Launch Custom Module
	    /// </summary>
	    /// <param name="modulename">Module name</param>
	    /// <param name="serializedstate"></param>
	    /// <param name="windowTitle">Title for window</param>
	    public void LaunchModuleView(string modulename, string serializedstate, string windowTitle)
	    {
	        // The delegate is passed by ref so StartUp can replace it; the replaced delegate then
	        // goes to Activate, so the window manager can query the module's state later.
	        Func<string> state = () => string.Empty;
	        var view = LaunchCustomModule(modulename, serializedstate, ref state);
	        if (view == null) return;
	        // Without a view-supplied id, the id comes from the name plus title; for example,
	        // module "Chart" with title "Main" gives the key "ChartMain".
	        _winManager.Activate(GetWindowId(view, modulename + windowTitle), windowTitle, modulename, state, () => view, OnWindowActivated);
	    }

	    public void Register(string modulename, Func<string> serializefunction)
		{
			Logger.Instance.Debug("Registered custom serializer for module " + modulename);
			_externalElements.Add(new SerializableModule {ModuleName = modulename, Method = serializefunction});
		}

		public void Restore(string path)
		{
			RestoreLayout(path);
		}

		public void RestoreDefault()
		{
			// When no default file is configured or the file is missing, only StandardMdiMode is
			// turned off and the current layout is left untouched.
			var defaultworkspacepath = (string) Properties.Settings.Default.DefaultWorkSpaceFile;
			if (String.IsNullOrEmpty(defaultworkspacepath) || !File.Exists(defaultworkspacepath))
			{
				_winManager.StandardMdiMode = false;
				return;
			}

			Logger.Instance.Debug("Restoring default layout" + defaultworkspacepath);
			RestoreLayout(defaultworkspacepath);
		}

		public void Store()
		{
            // Goes through the save command, so the user sees the save dialog; _saveCommand exists
            // only after Initialize has run.
            _saveCommand.Execute(null);
		}

		/// <summary>
		///     Restores the workspace layout stored in the given file.
		/// </summary>
		/// <param name="path"></param>
		public void RestoreLayout(string path)
		{
			string workinglayoutPath = path;
			Logger.Instance.Debug("Restoring layout from " + workinglayoutPath);
			// The current lists are cleared and the title is set before anything is read, so a
			// later failure leaves an emptied model.
			_workspaceModel.ExternalModules.Clear();
			((LayoutRoot) _workspaceModel.Layout).Modules.Clear();
			_shell.SetWorkspaceTitle(workinglayoutPath);

			// Without a window manager, the method returns here with the model already cleared and
			// nothing loaded.
			if (_winManager == null)
			{
				return;
			}

			_winManager.ResetLayout();

			var serializedWorkSpace = FileReaderWriter.ReadFromFile(workinglayoutPath);

			try
			{
				// On a ClassSerializationException, the user is told, and the cleared model and
				// the already reset window manager stay as they are.
				_workspaceModel = (WorkSpaceModel) ClassSerializer.Deserialize(serializedWorkSpace, _workspaceModel.GetType());
			}
			catch (ClassSerializationException)
			{
				MessageBox.Show(InstanceContainer.Localization.GetTranslation("UnableToRecoverWorkspace"));
				return;
			}

			Window window = _shell as Window;
			if (window != null)
			{
				// State was stored as an int by StoreLayout, so it converts straight back to
				// WindowState.
				window.WindowState = (WindowState) _workspaceModel.State;
				window.Height = _workspaceModel.Height;
				// Top and Left apply only when positive; a saved 0 or a negative value keeps the
				// current position, while Height and Width are always applied.
				if (_workspaceModel.Top > 0)
				{
					window.Top = _workspaceModel.Top;
				}

				if (_workspaceModel.Left > 0)
				{
					window.Left = _workspaceModel.Left;
				}

				window.Width = _workspaceModel.Width;
			}

			if (InstanceContainer.MonitorHelper != null)
			{
				InstanceContainer.MonitorHelper.SetMonitorHeight(_workspaceModel.MonitorHeight);
			}

			// The saved layout mode decides whether the window manager runs in standard MDI mode.
			_winManager.StandardMdiMode = ((LayoutRoot) _workspaceModel.Layout).LayoutMode;

			// The delegate is reset before each module's StartUp, so each module may replace it;
			// the value passed to Activate is whatever that module's StartUp left in it.
			Func<string> windowState = () => string.Empty;
			Logger.Instance.Debug("-------Workspace has " + ((LayoutRoot) _workspaceModel.Layout).Modules.Count.ToString(CultureInfo.InvariantCulture));

			// Modules unknown to the catalog are skipped; any exception from one module is logged
			// and the loop goes on to the next.
			foreach (var module in ((LayoutRoot) _workspaceModel.Layout).Modules)
			{
				try
				{
					var modulebase = (ModuleBase) _modulesCatalog.GetModuleInstanceByName(module.ModuleName);
					if (modulebase == null)
					{
						continue;
					}

					windowState = () => string.Empty;
					IView view = modulebase.StartUp(module.SerializedState, ref windowState);
					if (view != null)
					{
						// Unlike LaunchModuleView, the saved position and size of each window are
						// passed along with its id, title and state delegate.
						_winManager.Activate(GetWindowId(view, module.ModuleName + module.Title), module.Title, module.ModuleName, windowState, () => view, module.Top, module.Left, module.Width,
							module.Height, OnWindowActivated);
					}
				}
				catch (Exception ex)
				{
					string modulesLoadError = InstanceContainer.Localization.GetTranslation("ModulesLoadError");
					Logger.Instance.Debug(modulesLoadError + ": " + module.ModuleName + " Error: " + ex.Message);
				}
			}

			// Restore external elements, like popups and wpf modules
			foreach (var module in _workspaceModel.ExternalModules)
			{
				try
				{
					// External modules are started without a window and their views are dropped.
					// They receive the windowState variable left by the last layout module, and
					// each failure also shows a message box.
					var modulebase = (ModuleBase) _modulesCatalog.GetModuleInstanceByName(module.ModuleName);
					if (modulebase != null)
					{
						modulebase.StartUp(module.SerializedState, ref windowState);
					}
				}
				catch (Exception ex)
				{
					string modulesLoadError = InstanceContainer.Localization.GetTranslation("ModulesLoadError");
					MessageBox.Show(modulesLoadError + ": " + module.ModuleName + " could not be loaded");
					Logger.Instance.Debug(modulesLoadError + ": " + module.ModuleName + " Error: " + ex.Message);
				}
			}

			// update state
			_winManager.UpdateLayout();
		}

		/// <summary>
		///    Method that sets the Menu Bar controls for WorkSpace module.
		/// </summary>
		protected void InitializeMenuBar()
		{
			// Creates four File-menu commands: Ctrl+L reloads the file last saved (from settings),
			// Ctrl+O opens a chosen file, Ctrl+S saves to a chosen file, and Ctrl+D saves and
			// makes that file the default.
			Logger.Instance.Debug("Initializing workspace menu bar");
			_openSettingsCommand = new DelegateCommand<object>(LoadSettings);
			_openSettingsCommand.IsActive = true;
			var restoreWorkspaceInputBinding = new InputBinding(_openSettingsCommand, new KeyGesture(Key.L, ModifierKeys.Control));
			_menuBar.Add("WorkSpace", "CloseSilently", _openSettingsCommand, restoreWorkspaceInputBinding, MenubarCategory.File,
				null, "CloseSilentlyTip");
			_openCommand = new DelegateCommand<object>(OpenWorkspace);
			_openCommand.IsActive = true;
			_menuBar.Add("WorkSpace", "OpenWorkspace", _openCommand, new InputBinding(_openCommand, new KeyGesture(Key.O, ModifierKeys.Control)), MenubarCategory.File,
				null, "OpenWorkspacetTip");
			_saveCommand = new DelegateCommand<object>(SaveWorkspace);
			_saveCommand.IsActive = true;
			_menuBar.Add("WorkSpace", "SaveWorkspace", _saveCommand, new InputBinding(_saveCommand, new KeyGesture(Key.S, ModifierKeys.Control)), MenubarCategory.File,
				null, "SaveWorkspaceTip");
			_saveDefaultCommand = new DelegateCommand<object>(SaveDefaultWorkspace);
			_saveDefaultCommand.IsActive = true;
			var saveWorkspaceInputBinding = new InputBinding(_saveDefaultCommand, new KeyGesture(Key.D, ModifierKeys.Control));
			_menuBar.Add("WorkSpace", "SaveWorkspaceAs", _saveDefaultCommand, saveWorkspaceInputBinding, MenubarCategory.File,
				null, "SaveWorkspaceAsTip");
		}

		/// <summary>
		/// A non-empty id from an IWindowIdProvider view takes precedence. Otherwise the helper
		/// derives the id from windowTitle, which is cast to string and so must be a string or
		/// null.
		/// </summary>
		private static Guid GetWindowId(object module, object windowTitle)
		{
			if (module is IWindowIdProvider windowIdProvider)
			{
				if (windowIdProvider.WindowId != Guid.Empty)
				{
				    return windowIdProvider.WindowId;
				}
			}

			return FactoryInstanceContainer.WindowHelper.GetWindowId((string) windowTitle);
		}

        private void OnWindowActivated(Guid uid) { }

		/// <summary>
		/// Returns null when the catalog has no module of that name; the caller's delegate then
		/// keeps the value it had.
		/// </summary>
		private IView LaunchCustomModule(string modulename, string serializedstate, ref Func<string> internalmodulestate)
		{
			var modulebase = (ModuleBase) _modulesCatalog.GetModuleInstanceByName(modulename);
			if (modulebase == null)
			{
				return null;
			}

			return modulebase.StartUp(serializedstate, ref internalmodulestate);
		}

		private void LoadSettings(object obj)
		{
			LoadSettingsFile(string.Empty);
		}

		/// <summary>
		/// The file name comes from settings, which StoreLayout writes after every save; an empty
		/// name or a file that no longer exists does nothing.
		/// </summary>
		private void LoadSettingsFile(string path)
		{
			var settings = (Core.Properties.Settings.Default);
			Logger.Instance.Debug("Loading workspace from settings");
			if (String.IsNullOrEmpty(settings.FileName))
			{
				return;
			}

			if (File.Exists(settings.FileName))
			{
				Logger.Instance.Debug("Restoring last layout " + settings.FileName);
				RestoreLayout(settings.FileName);
			}
		}

		private void OpenWorkspace(object obj)
		{
			bool? result = false;
			var dlg = new OpenFileDialog
			{
				CheckFileExists = true,
				Multiselect = false,
				Filter = InstanceContainer.Localization.GetTranslation("WorkspaceFiles") + "|*.xml"
			};
			// ShowDialog returns a nullable bool, and only an explicit true (not false or null)
			// goes on to restore.
			result = dlg.ShowDialog();
			if (result == true)
			{
				IProgressWindow progressDialog = FactoryInstanceContainer.ProgressDialog;
				// A progress dialog is shown while RestoreLayout runs and closed once it returns;
				// analytics are published only after that.
				progressDialog.CreateAndShowDialog(InstanceContainer.Localization.GetTranslation("RestoringWorkspace"), Visibility.Hidden, false);
			    RestoreLayout(dlg.FileName);
			    progressDialog.Close();
				_usageAnalyticsCollector.PublishEventData("OpenWorkspace", null, null);
			}
		}


		private void SaveWorkspace(object obj)
		{
			bool? result;

			var dlg = new SaveFileDialog
			{
				CheckFileExists = false,
				OverwritePrompt = true,
				Filter = InstanceContainer.Localization.GetTranslation("WorkspaceFiles") + "|*.xml"
			};

			result = dlg.ShowDialog();
			if (result == true)
			{
				// The analytics event is published before the layout is written.
				_usageAnalyticsCollector.PublishEventData("SaveWorkspaceAs", null, null);
			    StoreLayout(dlg.FileName);
			}
		}

		private void SaveDefaultWorkspace(object obj)
		{
			bool? result;

			var dlg = new SaveFileDialog
			{
				CheckFileExists = false,
				OverwritePrompt = true,
				Filter = InstanceContainer.Localization.GetTranslation("WorkspaceFiles") + "|*.xml"
			};

			result = dlg.ShowDialog();
			if (result == true)
			{
			    // The default path is recorded only after StoreLayout returns; StoreLayout itself
			    // has already stored the same path as FileName.
			    StoreLayout(dlg.FileName);
				Properties.Settings.Default.DefaultWorkSpaceFile = dlg.FileName;
				Properties.Settings.Default.Save();
				_usageAnalyticsCollector.PublishEventData("SaveDefaultWorkspace", null, null);
			}
		}

		/// <summary>
		///     Saves the current workspace layout to the given file.
		/// </summary>
		/// <param name="path"></param>
		private void StoreLayout(string path)
		{
			Logger.Instance.Debug("Saving workspace to " + path);
			_shell.SetWorkspaceTitle(path);
			// Geometry and monitor height are captured even when there is no window manager, but
			// then only the title and the model change and no file is written.
			Window window = _shell as Window;
			if (window != null)
			{
				_workspaceModel.State = (int) window.WindowState;
				_workspaceModel.Height = window.Height;
				_workspaceModel.Top = window.Top;
				_workspaceModel.Left = window.Left;
				_workspaceModel.Width = window.Width;
			}

			if (InstanceContainer.MonitorHelper != null)
			{
				_workspaceModel.MonitorHeight = InstanceContainer.MonitorHelper.GetMonitorHeight();
			}

			if (_winManager == null)
			{
				return;
			}

			Logger.Instance.Debug("Storing window layout");
			// The whole layout is replaced by the window manager's current snapshot, which
			// RestoreLayout later reads back through the same LayoutRoot cast.
			_workspaceModel.Layout = (LayoutRoot) _winManager.Store();
			// Store also external elements, like popups and external WPF modules
			_workspaceModel.ExternalModules.Clear();
			Logger.Instance.Debug("Saving external modules");
			foreach (var mod in _externalElements)
			{
				// Each registered serializer is called now, so the file holds every external
				// module's state as of this save.
				var module = new LayoutModule { ModuleName = mod.ModuleName, SerializedState = mod.Method() };
				_workspaceModel.ExternalModules.Add(module);
			}

			Logger.Instance.Debug("External modules saved");
			string serializedknow = ClassSerializer.Serialize(_workspaceModel);
			Logger.Instance.Debug("Serialized workspace: " + serializedknow);
			FileReaderWriter.WriteToFile(serializedknow, path);
			Logger.Instance.Debug("Workspace saved");

			// Recording the path here is what lets the Ctrl+L command reload the most recently
			// saved workspace.
			Properties.Settings.Default.FileName = path;
			Properties.Settings.Default.Save();
		}

	}
}
