/*
 * Parameter browser module that opens parameter files and drive parameter sets in browser windows
 * and registers them as drive navigation items. Initialize registers the module as the file data
 * source, opens parameter files passed at startup and adds the navigation entries and the Alt+P
 * menu command. Each window is keyed by a Guid derived from ModuleName plus the path, and
 * myParameterBrowserViewModels maps that Guid to its view model for reuse and closing. StartUp
 * rebuilds a drive or file window from serialized state, and ShutDown waits for running virtual
 * user sets to close before disposing their manager.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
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
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Microsoft.Win32;
#nullable enable

namespace Core.Modules.ParameterBrowser;

[Module(ModuleName = "ParameterBrowserModuleV2")]
public partial class ParameterBrowserModuleV2 : BaseModuleWithWindowActivator, IFileParameterDataSource
{
	/// <summary>
	/// Subscribers to the closing event may clear CanClose on the shared args object; the published
	/// value is read back only after every subscriber has run.
	/// </summary>
	public override bool CanClose()
	{
		var closingArgs = new ParameterBrowserModuleClosingEventArgs(doSave: true);
		EventAggregator.GetEvent<ParameterBrowserModuleClosingEvent>().Publish(closingArgs);
		return closingArgs.CanClose;
	}

	/// <summary>
	/// Returns the loaded source at once, while the navigation registration is queued to the
	/// dispatcher from a background worker behind a progress window. Returns null when the dialog
	/// is cancelled or the repository yields nothing.
	/// </summary>
	public IDriveParameterSource? GetDataSourceAndRegisterNavigation()
	{
		ProgressDialog progressDialog;

		var dialog = new OpenFileDialog
		{
			CheckFileExists = true,
			Multiselect = false,
			Filter = LocalizationProvider.GetTranslation("2358") + "|*.par;*.prm;*.asset;*.jso"
		};

		bool? showDialog;
		showDialog = dialog.ShowDialog();

		if (showDialog != true)
			return null;

		// load from the selected path - the path can be either .par, .prm or .asset file
		var source = (IDriveParameterSource)repository.Load(new FileInfo(dialog.FileName));

		Action<String, Int32, Int32> activateCallback = OnFileItemActivated;
		Action<String, Int32, Int32> removeCallback = OnFileItemRemoved;

		// nothing can be loaded from the selected file
		if (source == null)
			return null;

		progressDialog = new ProgressDialog(false, LocalizationProvider)
		{
			Description = LocalizationProvider.GetTranslation("4044"),
			CancelButtonVisibility = Visibility.Hidden,
			ProgressBarVisibility = Visibility.Visible
		};
		progressDialog.CreateCustomWindow();
		var worker = new BackgroundWorker { WorkerSupportsCancellation = false };

		// The worker thread only queues the registration onto the dispatcher, so
		// AddItemToFileDrive itself runs on the UI thread.
		worker.DoWork += (a, b) => dispatcherProxy.BeginInvoke(() =>
		{
			// Registers with the module's own SerializedState, not with any view model's state.
			driveNavigationRegisterCallback.AddItemToFileDrive(null,
				dialog.FileName,
				activateCallback,
				removeCallback,
				ModuleName,
				SerializedState);
		});

		worker.RunWorkerCompleted += (a, b) => { progressDialog.CloseCustomWindow(); };

		worker.RunWorkerAsync();

		return source;
	}

	public override void Initialize()
	{
		// Registered first so that other components resolving IFileParameterDataSource get this
		// instance.
		Container.RegisterInstance<IFileParameterDataSource>(this);

		OpenSoftwareArgs();

		actionWithProgressProvider = Container.Resolve<IActionWithProgressProvider>();

		AddDriveNavigationItem(ModuleName, ref driveNavigationToken, OnDriveNavigationItemActivated);

		AddDriveNavigationItemToOfflineVirtualDrives(ModuleName, ref driveNavigationToken,
			OnDriveNavigationItemActivated);

		EventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(OnBluetoothDeviceAdded);

		InitiliazeV2Command();
	}

	private void OnBluetoothDeviceAdded(DriveNotificationEventArgs args)
	{
		// Sets the flag that ShutDown later clears.
		AddDriveNavigationItemBluetoothDrive(ModuleName, ref driveNavigationToken, OnBluetoothDriveActivated);
		hasBlueToothAdded = true;
	}

	/// <summary>
	/// Nothing happens when windowActivator or Container is missing, or when the file fails to
	/// open; then no window is activated and no navigation item is added.
	/// </summary>
	public void OpenParameterSource(String filePath, Boolean isDownloadToDriveBtnVisible)
	{
		if (windowActivator == null || Container == null)
			return;

		var windowId = GetWindowId(filePath);

		FileParameterBrowserViewModel? viewModel;

		// An existing view model is reused only while its view is active; otherwise a fresh one is
		// resolved from the container.
		if (myParameterBrowserViewModels.ContainsKey(windowId) &&
		    myParameterBrowserViewModels[windowId].View is { IsActive: true })
			// reuse the existing view & view model
			viewModel = myParameterBrowserViewModels[windowId] as FileParameterBrowserViewModel;
		else
			viewModel = Container.Resolve<FileParameterBrowserViewModel>();

		if (viewModel == null)
		{
			CustomLogger.Warn("Error occurred when opening parameter source");
			return;
		}

		// Initialize runs on reused view models as well as on new ones.
		viewModel.Initialize();

		if (!viewModel.OpenFromFile(filePath))
			return;

		// active the view
		ActivateFileView(viewModel, filePath, isDownloadToDriveBtnVisible);

		driveNavigationRegisterCallback.AddItemToFileDrive(null, filePath, OnFileItemActivated,
			OnFileItemRemoved, ModuleName, viewModel.SerializedState);
	}

	public override void ShutDown()
	{
		// The flag is cleared; running virtual user sets are still closed after a Bluetooth drive
		// was added.
		if (hasBlueToothAdded)
			hasBlueToothAdded = false;

		var virtualUserSetsManager = Container.Resolve<IVirtualUserSetsManager>();

		try
		{
			if (actionWithProgressProvider == null)
				return;

			if (!virtualUserSetsManager.IsAnyUserSetRunning)
				return;

			// The close runs through the progress provider with all four flags false; its result
			// is not read.
			Task<bool> closeTask = actionWithProgressProvider.ShowProgress<bool>(
				token => virtualUserSetsManager.CloseAllVirtualUserSets(),
				LocalizationProvider.GetTranslation("CloseVirtualUserSetsTitle"),
				LocalizationProvider.GetTranslation("CloseVirtualUserSetsMessage"),
				false, false, false, false);

			// Blocks until the close task finishes, sleeping 10 ms per round and pumping window
			// messages so the progress UI keeps responding.
			while (!closeTask.IsCompleted)
			{
				Thread.Sleep(10);
				pumpMessage.DoEvents();
			}
		}
		finally
		{
			// The manager is disposed even when no user set was running or no progress provider
			// exists.
			if (virtualUserSetsManager != null)
				virtualUserSetsManager.Dispose();
		}
	}

	/// <summary>
	/// Picks the restore path from DataSourceType: 0 rebuilds a drive view, 1 rebuilds a file view,
	/// any other value returns null.
	/// </summary>
	public override IView? StartUp(string serializedState, ref Func<string> serialize)
	{
		ParameterBrowserState? state = null;

		try
		{
			state = (ParameterBrowserState)ClassSerializer.Deserialize(serializedState,
				typeof(ParameterBrowserState));
		}
		catch (ClassSerializationException)
		{
			messageWindowService.Show(DialogType.Error,
				new DialogConfiguration(LocalizationProvider.GetTranslation("RestoreStateErrorTitle"),
					LocalizationProvider.GetTranslation("RestoreStateErrorMessage"),
					new Guid("5b0c2f3e-7a41-4d8e-9c16-2e8f4a7d1b90"), MessageBoxButton.OK, null, null,
					ContentDisplayMethod.Default, null, null, null),
				null, null);
		}

		// Set before branching so that every early null return still leaves a serializer that
		// returns the module's own state.
		serialize = GetSerializedState;

		if (state == null)
			return null;

		if (state.DataSourceType == 0)
		{
			var driveViewModel = Container.Resolve<DriveParameterBrowserViewModel>();
			driveViewModel.Initialize();

			try
			{
				// On failure the view is marked inactive but is still configured and returned.
				driveViewModel.OpenFrom(GetWindowId(state.Identifier), state.Identifier, state.Channel,
					state.DriveNode);
			}
			catch (Exception)
			{
				((ViewControl)driveViewModel.ParameterBrowserView).IsActive = false;
			}

			var driveView = (ParameterBrowserView_V2)driveViewModel.ParameterBrowserView;
			driveView.ChangeDriveVisibility = Visibility.Collapsed;
			driveView.VisibleColumns = state.VisibleColumns;
			driveView.ReconnectDataSource = () => driveViewModel.Reload();
			// From here on the window's state is taken from the drive view model.
			serialize = () => driveViewModel.SerializedState;
			return driveView;
		}

		if (state.DataSourceType != 1)
			return null;

		var fileViewModel = Container.Resolve<FileParameterBrowserViewModel>();
		fileViewModel.Initialize();

		var fileView = (ParameterBrowserView_V2)fileViewModel.ParameterBrowserView;

		bool opened;
		try
		{
			// Any exception while opening counts as a failed open.
			opened = fileViewModel.OpenFromFile(state.Identifier);
		}
		catch (Exception)
		{
			opened = false;
		}

		if (!opened)
		{
			((ViewControl)fileViewModel.ParameterBrowserView).IsActive = false;
			return null;
		}

		fileView.VisibleColumns = state.VisibleColumns;
		fileView.ChangeDriveVisibility = Visibility.Collapsed;

		// Only .prm files, compared case-insensitively, get the invisible flag restored and a
		// navigation item registered again.
		if (fileSystem.Path.GetExtension(state.Identifier).ToLowerInvariant() == ".prm")
		{
			fileViewModel.IsViewInvisible = state.IsViewInvisible;
			driveNavigationRegisterCallback.AddItemToFileDrive(null, state.Identifier, OnFileItemActivated,
				OnFileItemRemoved, ModuleName, fileViewModel.SerializedState);
		}

		// Assigned even when the view stays hidden, so a hidden .prm file keeps its state for the
		// next session.
		serialize = () => fileViewModel.SerializedState;
		fileView.ReconnectDataSource = () => fileViewModel.Reload();

		// A hidden view gets no window, only the state and the navigation item.
		if (state.IsViewInvisible)
			return null;

		return fileView;
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}

	protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
	{
		base.OnLanguageChanging(sender, e);
		// Runs after the base handling, so the refreshed navigation item name uses the new
		// language.
		UpdateDriveNavigationItemName(ModuleName, ref driveNavigationToken);
	}

	#region Helper methods

	/// <summary>
	/// Resolves a new view model on each activation; ActivateDriveView replaces any registry entry
	/// stored under the same window id.
	/// </summary>
	private void OnDriveNavigationItemActivated(String filePath, Int32 channel, Int32 drivenode)
	{
		var viewModel = Container.Resolve<DriveParameterBrowserViewModel>();
		viewModel.Initialize();

		Guid windowId = GetWindowId(filePath);
		viewModel.OpenFrom(windowId, filePath, channel, drivenode);

		ActivateDriveView(filePath, viewModel, windowId);
	}

	private void OnBluetoothDriveActivated(String filePath, Int32 channel, Int32 drivenode,
		Boolean isConnectButtonVisible = true)
	{
		var viewModel = Container.Resolve<DriveParameterBrowserViewModel>();

		// Set before Initialize runs.
		viewModel.IsBluetoothDrive = true;
		viewModel.Initialize();

		Guid windowId = GetWindowId(filePath);
		viewModel.OpenFrom(windowId, filePath, channel, drivenode);

		ActivateDriveView(filePath, viewModel, windowId);
	}

	private void OnFileViewDisposed(Guid windowId)
	{
	}

	/// <summary>
	/// Files opened from the navigation tree always show the download-to-drive button.
	/// </summary>
	private void OnFileItemActivated(String filePath, Int32 channel, Int32 drivenode)
	{
		OpenParameterSource(filePath, true);
	}

	private void OnFileItemRemoved(String filePath, Int32 channel, Int32 drivenode)
	{
		OnRequestCloseWindow(filePath);
	}

	/// <summary>
	/// Because the key is ModuleName plus path, opening the same path again yields the same window
	/// id.
	/// </summary>
	private Guid GetWindowId(string filePath)
	{
		return FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + filePath);
	}

	/// <summary>
	/// Only startup entries marked as parameter files are used, and each entry is trimmed to the
	/// span from the character before its first "\POS" through its last "\Plant". Example:
	/// "C:\X\POS1\Plant" becomes "C:\X\POS1\Plant\", "\POS" is at index 4 so startSave is 3,
	/// "\Plant" is at 9 so end is 15, and Substring(3, 12) gives "X\POS1\Plant".
	/// </summary>
	private void OpenSoftwareArgs()
	{
		if (GlobalInfo.Args.FilesToOpen == null)
			return;

		foreach (var args in GlobalInfo.Args.FilesToOpen)
		{
			if (args.AssociatedFile != AssociatedFiles.Parameter)
				continue;

			try
			{
				string tempFilePath = string.Empty;

				var arg = args.FilePath;
				tempFilePath += arg.ToString() + "\\";

				int startSave = -1;
				int end = -1;
				arg = string.Empty;

				startSave = tempFilePath.IndexOf("\\POS") - 1;

				// Entries without "\POS" at index 1 or later are skipped.
				if (startSave < 0)
					continue;

				end = tempFilePath.LastIndexOf("\\Plant") + "\\Plant".Length;

				if (end > 0)
					arg = tempFilePath.Substring(startSave, end - startSave);

				if (!string.IsNullOrEmpty(arg))
					OpenParameterSource(arg, true);
			}
			catch (Exception ex)
			{
				// Errors are logged per entry, so one bad entry does not stop the others.
				CustomLogger.Error("AssociatedFile is not able to open the parater file : " + ex.Message);
			}
		}
	}

	private void OnRequestCloseWindow(String filePath)
	{
		if (windowActivator == null || Container == null)
			return;

		Guid windowId = GetWindowId(filePath);

		BaseParameterBrowserViewModel? vm = myParameterBrowserViewModels.ContainsKey(windowId)
			? myParameterBrowserViewModels[windowId]
			: null;

		// A view that refuses to close turns the removal into
		// AbortRemovingDriveNavigationItemException, and its window stays open.
		if (vm is not null && vm.View is IViewWithClosing viewWithClosing &&
		    viewWithClosing.CanClose is not null && !viewWithClosing.CanClose.Invoke())
			throw new AbortRemovingDriveNavigationItemException();

		// remove the associated view
		windowActivator.CloseWindow(windowId);
	}

	private void InitiliazeV2Command()
	{
		// Bound to Alt+P and added to the Recent menubar category.
		OpenParameterBrowserV2Command =
			new DelegateCommand<object>(OpenParameterBrowserV2CommandCallback) { IsActive = true };
		var inputBinding = new InputBinding(OpenParameterBrowserV2Command,
			new KeyGesture(Key.P, ModifierKeys.Alt));
		menubarCollection.Add(
			"ParameterBrowserV2", "test",
			OpenParameterBrowserV2Command,
			inputBinding,
			MenubarCategory.Recent, null, "ParameterEditor");
	}

	private void ActivateDriveView(String filePath, DriveParameterBrowserViewModel viewModel, Guid windowId)
	{
		var view = (ParameterBrowserView_V2)viewModel.ParameterBrowserView;
		view.ReconnectDataSource = () => viewModel.Reload();

		// The view model's Dispose is handed to the activator as the cleanup callback.
		windowActivator.Activate(windowId, filePath, ModuleName,
			() => viewModel.SerializedState,
			() => view, viewModel.Dispose,
			(string?)null);

		myParameterBrowserViewModels[windowId] = viewModel;
	}

	private void SetCellColor(Color color)
	{
		// A frozen brush can no longer change and can be shared across threads.
		GetCellColor = new SolidColorBrush(color);

		if (GetCellColor.CanFreeze)
			GetCellColor.Freeze();
	}

	private void ActivateFileView(FileParameterBrowserViewModel viewModel, String filePath,
		Boolean isDownloadToDriveBtnVisible)
	{
		var view = (ParameterBrowserView_V2)viewModel.ParameterBrowserView;
		view.ReconnectDataSource = () => viewModel.Reload();

		string name = fileSystem.Path.GetFileName(filePath);

		// Unlike drive windows, file windows show only the file name, get the cell color brush and
		// use an empty dispose callback.
		windowActivator.Activate(GetWindowId(filePath), name, filePath, ModuleName,
			() => viewModel.SerializedState,
			() => view, OnFileViewDisposed, GetCellColor);

		viewModel.IsDownloadToDriveButtonVisible = isDownloadToDriveBtnVisible;
		// Clears any hidden state restored by StartUp now that the window is shown.
		viewModel.IsViewInvisible = false;

		myParameterBrowserViewModels[GetWindowId(filePath)] = viewModel;
	}

	private string GetSerializedState()
	{
		return SerializedState;
	}

	private void OpenParameterBrowserV2CommandCallback(object o)
	{
		OpenFileDialog dialog = new()
		{
			CheckFileExists = true,
			Multiselect = false,
			Filter = LocalizationProvider.GetTranslation("2358") + "|*.par;*.prm;*.asset;*.jso|" +
			         LocalizationProvider.GetTranslation("1100") + "|*.par|" +
			         LocalizationProvider.GetTranslation("2359") + "|*.prm"
		};

		// The start folder is applied only when startup arguments are active and the folder
		// exists.
		if (GlobalInfo.Args.ABStartUpArgs.IsActive)
		{
			string openLocation = GlobalInfo.Args.ABStartUpArgs.ParameterFileOpenLocation;

			if (fileSystem.Directory.Exists(openLocation))
				dialog.InitialDirectory = openLocation;
		}

		bool? result = dialog.ShowDialog();

		if (result == true)
			if (new FileInfo(dialog.FileName).Extension.ToLower() == ".par")
				OpenParameterSource(dialog.FileName, true);
			else
				OpenParameterSource(dialog.FileName, false);
	}

	#endregion
}
