/*
 * Opens parameter files and drive parameter sources in windows and keeps the module's
 * drive-navigation entries in step with them. Each window is keyed by a Guid made from the module
 * name plus the path. File and drive view models are stored under that key in
 * parameterSourceViewModels, which lets OpenParameterSource reuse an active window and lets
 * CloseAndCleanup find a view whose closing can be vetoed. Initialize registers the module as the
 * file data source, opens parameter files passed on the command line, adds the navigation item and
 * adds the menu command. StartUp restores a window from serialized state, choosing a drive or a
 * file source from DataSourceType.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Core.Interfaces;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;
using Core.Modules.DriveNavigation;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.ParameterBrowser.Views;
using Core.Services;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Core.Utils.Interfaces;
using Microsoft.Win32;

namespace Core.Modules.ParameterBrowser
{
	[Module(ModuleName = "ParameterBrowserModuleV2")]
	public partial class ParameterBrowserModuleV2 : BaseModuleWithWindowActivator, IFileParameterDataSource
	{
		public override bool CanClose()
		{
			// The args start with CanClose true, so a subscriber can only veto by setting it
			// false; the method returns whatever the handlers left.
			ParameterBrowserModuleClosingEventArgs parameterBrowserModuleClosingEventArgs = new ParameterBrowserModuleClosingEventArgs(true);
			eventAggregator.GetEvent<ParameterBrowserModuleClosingEvent>().Publish(parameterBrowserModuleClosingEventArgs);
			return parameterBrowserModuleClosingEventArgs.CanClose;
		}

		public IDriveParameterSource GetDataSourceAndRegisterNavigation()
		{
			// The dialog offers only CSV files. Cancelling, or a null result from repository.Load,
			// returns null without touching navigation.
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.CheckFileExists = true;
			dialog.Multiselect = false;
			dialog.Filter = LocalizationProvider.GetTranslation("filedialog_filefilter") + " (*.csv)|*.csv";
			if (dialog.ShowDialog() != true)
			{
				return null;
			}
			IDriveParameterSource result = repository.Load(new FileInfo(dialog.FileName));
			// These callbacks go into the navigation entry: activating it reopens the file with
			// the download button shown, and removing it closes the file's window.
			Action<string, int, int> activateCallback = OpenParameterSourceFromNotification;
			Action<string, int, int> removeCallback = OpenDeleteParameterSourceFromNotification;
			if (result == null)
			{
				return null;
			}
			ProgressDialog progressDialog = new ProgressDialog(false, LocalizationProvider);
			progressDialog.Description = LocalizationProvider.GetTranslation("connect_offline_driveFile");
			progressDialog.CancelButtonVisibility = Visibility.Hidden;
			progressDialog.ProgressBarVisibility = Visibility.Visible;
			progressDialog.CreateCustomWindow();
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.WorkerSupportsCancellation = false;
			// DoWork only queues the navigation call on the UI dispatcher, so the worker, and with
			// it the progress dialog, can finish as soon as the call is queued.
			backgroundWorker.DoWork += delegate
			{
				uiDispatcher.BeginInvoke(new Action(delegate
				{
					driveNavigationService.AddItemToFileDrive(null, dialog.FileName, activateCallback, removeCallback, ModuleName, SerializedState);
				}));
			};
			backgroundWorker.RunWorkerCompleted += delegate
			{
				progressDialog.CloseCustomWindow();
			};
			backgroundWorker.RunWorkerAsync();
			return result;
		}

		public override void Initialize()
		{
			// Registered first so that anything resolving IFileParameterDataSource from the
			// container gets this module.
			Container.RegisterInstance((IFileParameterDataSource)this);
			AddTabsToDrive();
			actionWithProgressProvider = Container.Resolve<IActionWithProgressProvider>();
			// The field is passed by ref so the helper can store the created item;
			// OnLanguageChanging renames it through the same field.
			AddDriveNavigationItem("ParameterBrowser", ref defaultDriveItemNavigation, OpenParameterSourceFromNavigationDriveItem);
			RegisterInMenuBar();
		}

		public void OpenParameterSource(string filePath, bool isDownloadToDriveBtnVisible)
		{
			// Without a window manager or container, nothing opens and no navigation entry is
			// added.
			if (windowManager == null || Container == null)
			{
				return;
			}
			Guid windowId = CreateWindowId(filePath);
			// A stored model is reused only if its view is an active IView. If the stored model is
			// not a FileParameterBrowserViewModel, the as cast yields null and the method logs and
			// returns.
			FileParameterBrowserViewModel fileParameterBrowserViewModel = (parameterSourceViewModels.ContainsKey(windowId) && parameterSourceViewModels[windowId].View is IView existingView && existingView.IsActive) ? (parameterSourceViewModels[windowId] as FileParameterBrowserViewModel) : Container.Resolve<FileParameterBrowserViewModel>();
			if (fileParameterBrowserViewModel == null)
			{
				logger.Warn("Unable to create a view model for the parameter source");
				return;
			}
			fileParameterBrowserViewModel.Initialize();
			// If the file cannot be read, no window is shown and no navigation entry is added.
			if (!fileParameterBrowserViewModel.OpenFromFile(filePath))
			{
				return;
			}
			FormatAndDisplayPath(fileParameterBrowserViewModel, filePath, isDownloadToDriveBtnVisible);
			driveNavigationService.AddItemToFileDrive(null, filePath, OpenParameterSourceFromNotification, OpenDeleteParameterSourceFromNotification, ModuleName, fileParameterBrowserViewModel.SerializedState);
		}

		public override void ShutDown()
		{
			// Resolved outside the try block so that the finally block can dispose it.
			IVirtualUserSetsManager virtualUserSetsManager = Container.Resolve<IVirtualUserSetsManager>();
			try
			{
				if (actionWithProgressProvider != null && virtualUserSetsManager.IsAnyUserSetRunning)
				{
					// The cancellation token is ignored; CloseAllVirtualUserSets runs to
					// completion.
					Task<bool> task = actionWithProgressProvider.ShowProgress((CancellationToken token) => virtualUserSetsManager.CloseAllVirtualUserSets(), LocalizationProvider.GetTranslation("parameterbrowser_errorOnClosingVirtualUserSets"), LocalizationProvider.GetTranslation("parameterbrowser_errorOnClosingVirtualUserSets"));
					// ShutDown blocks until the task ends, polling every 10 ms and pumping
					// dispatcher work with DoEvents so queued UI-thread work can still run
					// meanwhile.
					while (!task.IsCompleted)
					{
						Thread.Sleep(10);
						dispatcherHelper.DoEvents();
					}
				}
			}
			finally
			{
				// Disposal runs whether or not closing was needed and even if it threw.
				virtualUserSetsManager?.Dispose();
			}
		}

		public override IView StartUp(string serializedState, ref Func<string> serialize)
		{
			ParameterBrowserState parameterBrowserState = null;
			try
			{
				parameterBrowserState = (ParameterBrowserState)ClassSerializer.Deserialize(serializedState, typeof(ParameterBrowserState));
			}
			catch (ClassSerializationException)
			{
				// On corrupt data the state stays null, so after this error dialog the method
				// returns no view.
				messageWindowService.Show(DialogType.Error, new DialogConfiguration($"{LocalizationProvider.GetTranslation("errormsgboxheader_attentionMessage")}", $"{LocalizationProvider.GetTranslation("errormsg_serializationDataCorruptedParameterBrowser")}", new Guid("3920E18D-3A08-44D1-AD50-D9385AC56747")));
			}
			// Assigned before the null check so the host has a serializer even when no view is
			// restored; the later branches replace it with the view model's state.
			serialize = SerializeState;
			if (parameterBrowserState == null)
			{
				return null;
			}
			// DataSourceType 0 restores a drive source and 1 a file source; any other value
			// restores nothing.
			if (parameterBrowserState.DataSourceType == 0)
			{
				DriveParameterBrowserViewModel viewModel3 = Container.Resolve<DriveParameterBrowserViewModel>();
				viewModel3.Initialize();
				try
				{
					// If opening the drive fails, the view is marked inactive but is still
					// returned below.
					viewModel3.OpenFrom(CreateWindowId(parameterBrowserState.Identifier), parameterBrowserState.Identifier, parameterBrowserState.Channel, parameterBrowserState.DriveNode);
				}
				catch (Exception)
				{
					((ViewControl)viewModel3.ParameterBrowserView).IsActive = false;
				}
				ParameterBrowserView_V2 driveParameterBrowserView = (ParameterBrowserView_V2)viewModel3.ParameterBrowserView;
				driveParameterBrowserView.ChangeDriveVisibility = Visibility.Collapsed;
				driveParameterBrowserView.VisibleColumns = parameterBrowserState.VisibleColumns;
				driveParameterBrowserView.ReconnectDataSource = () => viewModel3.Reload();
				serialize = () => viewModel3.SerializedState;
				return driveParameterBrowserView;
			}
			if (parameterBrowserState.DataSourceType != 1)
			{
				return null;
			}
			FileParameterBrowserViewModel viewModel2 = Container.Resolve<FileParameterBrowserViewModel>();
			viewModel2.Initialize();
			ParameterBrowserView_V2 fileParameterBrowserView = (ParameterBrowserView_V2)viewModel2.ParameterBrowserView;
			bool isOpened;
			try
			{
				isOpened = viewModel2.OpenFromFile(parameterBrowserState.Identifier);
			}
			catch (Exception)
			{
				isOpened = false;
			}
			// A file that fails to open, whether through a false result or an exception, gives no
			// view.
			if (!isOpened)
			{
				((ViewControl)viewModel2.ParameterBrowserView).IsActive = false;
				return null;
			}
			fileParameterBrowserView.VisibleColumns = parameterBrowserState.VisibleColumns;
			fileParameterBrowserView.ChangeDriveVisibility = Visibility.Collapsed;
			// Only restored .csv files are re-added to drive navigation, carrying over the hidden
			// flag.
			if (fileSystem.Path.GetExtension(parameterBrowserState.Identifier).ToLowerInvariant() == ".csv")
			{
				viewModel2.IsViewInvisible = parameterBrowserState.IsViewInvisible;
				driveNavigationService.AddItemToFileDrive(null, parameterBrowserState.Identifier, OpenParameterSourceFromNotification, OpenDeleteParameterSourceFromNotification, ModuleName, viewModel2.SerializedState);
			}
			serialize = () => viewModel2.SerializedState;
			fileParameterBrowserView.ReconnectDataSource = () => viewModel2.Reload();
			// A hidden view returns null after its navigation entry has been added, so the file
			// can still be reached from navigation.
			if (parameterBrowserState.IsViewInvisible)
			{
				return null;
			}
			return fileParameterBrowserView;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
		{
			base.OnLanguageChanging(sender, e);
			// Refreshes the translated name of the default navigation item.
			UpdateDriveNavigationItemName("ParameterBrowser", ref defaultDriveItemNavigation);
		}

		private void OpenParameterSourceFromNavigationDriveItem(string filePath, int channel, int driveNode)
		{
			// Every activation resolves a new drive view model, opened with the given channel and
			// drive node.
			DriveParameterBrowserViewModel driveParameterBrowserViewModel = Container.Resolve<DriveParameterBrowserViewModel>();
			driveParameterBrowserViewModel.Initialize();
			Guid windowId = CreateWindowId(filePath);
			driveParameterBrowserViewModel.OpenFrom(windowId, filePath, channel, driveNode);
			ActivateDriveParameterBrowser(filePath, driveParameterBrowserViewModel, windowId);
		}

		/// <summary>
		/// Nothing is removed from parameterSourceViewModels when a file window closes;
		/// OpenParameterSource copes by checking whether the stored view is still active.
		/// </summary>
		private void OnFileWindowClosed(Guid windowId)
		{
		}

		private void OpenParameterSourceFromNotification(string filePath, int channel, int driveNode)
		{
			// Channel and drive node are ignored for files.
			OpenParameterSource(filePath, isDownloadToDriveBtnVisible: true);
		}

		private void OpenDeleteParameterSourceFromNotification(string filePath, int channel, int driveNode)
		{
			// CloseAndCleanup may throw AbortRemovingDriveNavigationItemException to stop the
			// entry from being removed.
			CloseAndCleanup(filePath);
		}

		private Guid CreateWindowId(string filePath)
		{
			// The same module name and path always give the same key string, so reopening a path
			// targets the same window id.
			return FactoryInstanceContainer.WindowHelper.GetWindowId($"{ModuleName}{filePath}");
		}

		private void RegisterInMenuBar()
		{
			OpenFileCommand = new DelegateCommand<object>(delegate
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.CheckFileExists = true;
				openFileDialog.Multiselect = false;
				// The filter list has three entries: CSV, XFB and all files.
				openFileDialog.Filter = LocalizationProvider.GetTranslation("filedialog_filefilter") + " (*.csv)|*.csv|" + LocalizationProvider.GetTranslation("filedialog_filefilterDetail") + " (*.xfb)|*.xfb|" + LocalizationProvider.GetTranslation("filedialog_filefilterAll") + " (*.*)|*.*";
				if (GlobalInfo.Args.ABStartUpArgs.IsActive)
				{
					string parameterFileOpenLocation = GlobalInfo.Args.ABStartUpArgs.ParameterFileOpenLocation;
					if (fileSystem.Directory.Exists(parameterFileOpenLocation))
					{
						openFileDialog.InitialDirectory = parameterFileOpenLocation;
					}
				}
				if (openFileDialog.ShowDialog() == true)
				{
					// The comparison is lower-cased, so ".XFB" also counts; only .xfb files show
					// the download-to-drive button.
					if (new FileInfo(openFileDialog.FileName).Extension.ToLower() == ".xfb")
					{
						OpenParameterSource(openFileDialog.FileName, isDownloadToDriveBtnVisible: true);
					}
					else
					{
						OpenParameterSource(openFileDialog.FileName, isDownloadToDriveBtnVisible: false);
					}
				}
			});
			OpenFileCommand.IsActive = true;
			// Adds the command to the File menu and binds it to Alt+P.
			menuBar.Add("menue_file", "menue_openParameterBrowser", OpenFileCommand, new InputBinding(OpenFileCommand, new KeyGesture(Key.P, ModifierKeys.Alt)), MenubarCategory.File, null, ModuleName ?? "");
		}

		private void AddTabsToDrive()
		{
			if (GlobalInfo.Args.FilesToOpen == null)
			{
				return;
			}
			FileToOpen[] filesToOpen = GlobalInfo.Args.FilesToOpen;
			foreach (FileToOpen fileToOpen in filesToOpen)
			{
				// Only entries marked as parameter files are opened here.
				if (fileToOpen.AssociatedFile != AssociatedFiles.ParameterFile)
				{
					continue;
				}
				try
				{
					string text = string.Empty;
					string filePath = fileToOpen.FilePath;
					// The path is wrapped in markers and cut out again. For "C:\a.csv", text is
					// "[p/]C:\a.csv[!p/]", num is 4, num2 is 12 and item is "C:\a.csv". An empty
					// path gives an empty item, which is skipped.
					text = text + "[p/]" + filePath.ToString() + "[!p/]";
					int num = -1;
					int num2 = -1;
					string item = string.Empty;
					num = text.IndexOf("[p/]") + "[p/]".Length;
					if (num < 0)
					{
						continue;
					}
					num2 = text.IndexOf("[!p/]", num);
					if (num2 > 0)
					{
						item = text.Substring(num, num2 - num);
					}
					if (!string.IsNullOrEmpty(item))
					{
						OpenParameterSource(item, isDownloadToDriveBtnVisible: true);
					}
				}
				catch (Exception ex)
				{
					// A failure is logged and the loop moves on to the next file.
					logger.Error($"Couldnt' open parameter source: {ex.Message}");
				}
			}
		}

		private void CloseAndCleanup(string fileName)
		{
			if (windowManager == null || Container == null)
			{
				return;
			}
			Guid key = CreateWindowId(fileName);
			// With no stored model there is nothing to veto, and the window is closed directly.
			BaseParameterBrowserViewModel viewModel = parameterSourceViewModels.ContainsKey(key) ? parameterSourceViewModels[key] : null;
			// The view's CanClose delegate can refuse; throwing aborts the removal of the
			// navigation entry.
			if (viewModel?.View is IViewWithClosing viewWithClosing && viewWithClosing.CanClose != null && !viewWithClosing.CanClose())
			{
				throw new AbortRemovingDriveNavigationItemException();
			}
			windowManager.CloseWindow(key);
		}

		private void ActivateDriveParameterBrowser(string filePath, DriveParameterBrowserViewModel viewModel, Guid windowId)
		{
			ParameterBrowserView_V2 view = (ParameterBrowserView_V2)viewModel.ParameterBrowserView;
			view.ReconnectDataSource = () => viewModel.Reload();
			// Closing the drive window disposes its view model; no background brush is passed.
			windowManager.Activate(windowId, filePath, ModuleName, () => viewModel.SerializedState, () => view, viewModel.Dispose, null);
			// Stored after activation, replacing any model already kept under this window id.
			parameterSourceViewModels[windowId] = viewModel;
		}

		private void UpdateBackground(Color color)
		{
			// A frozen brush cannot be changed and can be used from any thread;
			// FormatAndDisplayPath passes it to file windows.
			backgroundBrush = new SolidColorBrush(color);
			if (backgroundBrush.CanFreeze)
			{
				backgroundBrush.Freeze();
			}
		}

		private void FormatAndDisplayPath(FileParameterBrowserViewModel fileParameterBrowserViewModel, string filePath, bool isDownloadToDriveBtnVisible)
		{
			ParameterBrowserView_V2 view = (ParameterBrowserView_V2)fileParameterBrowserViewModel.ParameterBrowserView;
			view.ReconnectDataSource = () => fileParameterBrowserViewModel.Reload();
			// The window title is the file name alone; the full path is passed separately.
			string text = fileSystem.Path.GetFileName(filePath);
			windowManager.Activate(CreateWindowId(filePath), text, filePath, ModuleName, () => fileParameterBrowserViewModel.SerializedState, () => view, OnFileWindowClosed, backgroundBrush);
			fileParameterBrowserViewModel.IsDownloadToDriveButtonVisible = isDownloadToDriveBtnVisible;
			// Clears the hidden flag, so a source restored as hidden becomes visible once it is
			// opened through this method.
			fileParameterBrowserViewModel.IsViewInvisible = false;
			parameterSourceViewModels[CreateWindowId(filePath)] = fileParameterBrowserViewModel;
		}

		/// <summary>
		/// Used as the host's serializer when StartUp restores no view; returns the module's own
		/// state.
		/// </summary>
		private string SerializeState()
		{
			return SerializedState;
		}
	}
}
