using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Core.Lib.BaseClass;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using FirmwareManager.Common.Providers;
using Core.Lib.Events.ServicePack;
using Core.Lib.SerialPorts;
using Microsoft.Practices.Prism.Commands;
using FirmwareManager.FirmwareLoader;
using FirmwareManager.FSO;
using Core.Utils;
using FirmwareManager.FaultFixingUserInterface.Providers;
using Core.Lib.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using Stateless;
using Core.Modules.DriveNavigation;
using System.Text.RegularExpressions;
using Core.Icons;
using FirmwareManager.DriveRecoveryUserInterface.Providers;
using Core.Common;
using FirmwareManager.FaultFixingUserInterface.ViewModels;
using FirmwareManager.DriveRecoveryUserInterface.ViewModels;
using Core.Lib.Pro2Data;
using Core.Lib.Events.DriveRecovery;
using System.Windows.Threading;
using Core.Lib.Interface;
using Drive = Core.Lib.BaseClass.Drive;
using static Core.Icons.DriveNavigationIcon;
using Core.Lib.Events.FB14Log;
using Core.Lib.SerialPorts.Enums;
using Core.Lib.AutomatedTests;
using Core.Modules.Odometer;
using ProDrive.Lib.NSerno;
using Core.Lib.ValueObjects;
using Core.Lib.DatabaseFeatures;
using Core.ConfigParameters;
using System.ComponentModel.DataAnnotations;
using FirmwareManager.TrayTemperature;
using FirmwareManager.InfrastructureAlert;
using FirmwareManager.InfrastructureAlert.Provider;
using Core.Lib.Events.InfrastructureAlerts;
using FirmwareManager.CommonAlerts;
using Core.Utils.Logger;
using Core.UserControls.Dialogs;
using Core.UserControls.MessageWindowServices;

namespace FirmwareManager
{
	/// <summary>
	/// Module class of Firmware Manager.
	/// </summary>
	[Module(ModuleName = "FirmwareManagerModule")]
	public partial class FirmwareManagerModule : BaseModuleWithWindowActivator
	{
		/// <summary>
		/// Regular expression for comparison of drive names.
		/// </summary>
		internal static readonly Regex DriveNameRegex = new Regex($@"^{DriveProperties.FB14}$|^{DriveProperties.TennisBall}$|^{DriveProperties.TennisBallOrion}$", RegexOptions.Compiled);

		/// <summary>
		/// Boolean field for the information, if the fault fixing window shall be brought to front after the active drive changed.
		/// </summary>
		private bool isFaultFixingPending;


		#region OVERRIDED METHODS
		/// <summary>
		/// Determines whether this module can be closed.
		/// </summary>
		/// <returns>True if this module can be closed; otherwise, false.</returns>
		public override bool CanClose()
		{
			IList<IDriveViewModel> fwmContainingActivePages = GetAllActiveFwmPages();

			// GetAllActiveFwmPages always returns a list, so with no pages open All returns true
			// through the else branch.
			if (fwmContainingActivePages == null)
			{
				return true;
			}
			else
			{
				// Pages whose view does not implement IViewWithClosing, and null entries, count as
				// closable; one refusal blocks closing the module.
				return fwmContainingActivePages.All(viewModel => viewModel?.View is IViewWithClosing v ? v.CanClose() : true);
			}
		}

		/// <summary>
		/// Initializes this module.
		/// </summary>
		public override void Initialize()
		{
			fb14DriveExplorer = Container.Resolve<IFB14DriveExplorer>();
			fb14FaultChecker = Container.Resolve<IFb14FaultChecker>();
			driveNavigationManager = Container.Resolve<IDriveNavigationManager>();

			if (driveNavigationManager != null)
			{
				driveNavigationManager.ConnectedDrivesRefreshed += OnConnectedDrivesRefreshed;
			}

			// Runs after the navigation manager handler is attached and before the menu item and
			// fault check need base setup.
			base.Initialize();

			InitImportMenuItem();
			// Runs before the ActiveDriveChanged subscription, so the drive active at startup is
			// checked here.
			CheckActiveDriveForFaults();

			// An FB14 drive already connected at startup starts recovery at once, before the
			// recovery event subscription below exists.
			if (fb14DriveService.IsFb14DriveConnected)
			{
				OnDriveRecoveryRequest(fb14DriveService.Drive as SerialPortDevice);
			}

			if (eventAggregator != null)
			{
				DriveRecoveryRequestEvent driveRecoveryRequestEvent = eventAggregator.GetEvent<DriveRecoveryRequestEvent>();
				if (driveRecoveryRequestEvent != null)
				{
					driveRecoveryRequestEvent.Subscribe(OnDriveRecoveryRequested);
				}
			}

			// Subscribe OnActiveDriveChanged event
			driveService.ActiveDriveChanged += OnActiveDriveChanged;
		}


		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Handlers are detached before the services are nulled or disposed, so no late event
			// reaches a disposed checker.
			if (driveNavigationManager != null)
			{
				// Unsubscribe from NavigationManager event
				driveNavigationManager.ConnectedDrivesRefreshed -= OnConnectedDrivesRefreshed;
				driveNavigationManager = null;
			}

			if (driveService != null)
			{
				// Unsubscribe from OnActiveDriveChanged event
				driveService.ActiveDriveChanged -= OnActiveDriveChanged;
				driveService = null;
			}

			if (fb14DriveExplorer != null)
			{
				fb14DriveExplorer.Dispose();
				fb14DriveExplorer = null;
			}

			if (eventAggregator != null)
			{
				DriveRecoveryRequestEvent driveRecoveryRequestEvent = eventAggregator.GetEvent<DriveRecoveryRequestEvent>();
				if (driveRecoveryRequestEvent != null)
				{
					driveRecoveryRequestEvent.Unsubscribe(OnDriveRecoveryRequested);
				}

				var windowActivatedEvent = eventAggregator.GetEvent<WindowActivatedEvent>();

				if (windowActivatedEvent != null)
				{
					windowActivatedEvent.Unsubscribe(OnWindowActivated);
				}

				var checkServicePackEvent = eventAggregator.GetEvent<ServicePackCheckStatusEvent>();

				if (checkServicePackEvent != null)
				{
					checkServicePackEvent.Unsubscribe(OnServicePackCheckStatus);
				}

				var servicePackInstallEvent = eventAggregator.GetEvent<ServicePackInstallationRequestEvent>();

				if (servicePackInstallEvent != null)
				{
					servicePackInstallEvent.Unsubscribe(OnServicePackInstall);
				}
			}

			// Disposed last, after all event subscriptions that could call into it are gone.
			if (fb14FaultChecker != null)
			{
				fb14FaultChecker.Dispose();
				fb14FaultChecker = null;
			}

			base.Dispose(disposing);
		}


		/// <summary>
		/// Language has been changed event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">Event arguments.</param>
		protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
		{
			// Renames the navigation entry before the base class handles the language change.
			UpdateDriveNavigationItemName(DriveNavigationOptionName.FirmwareManager, ref driveNavigationItem);

			base.OnLanguageChanging(sender, e);
		}
		#endregion OVERRIDED METHODS


		#region EVENT HANDLERS
		/// <summary>
		/// Called when the connected drives have been refreshed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The event arguments.</param>
		private void OnConnectedDrivesRefreshed(object sender, EventArgs args)
		{
			// Keeps the recovery window open while the FB14 drive stays connected.
			if (fb14DriveService.IsFb14DriveConnected)
			{
				return;
			}

			// Recovery is closed only when no FB14 drive is connected any more.
			CloseDriveRecoveryWindow();
		}


		/// <summary>
		/// Called when the active drive has changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The event arguments.</param>
		private void OnActiveDriveChanged(object sender, EventArgs args)
		{
			// The event can arrive off the UI thread, and window work has to run on the
			// dispatcher.
			ThreadUtil.ExecuteInUiThread(OnActiveDriveChangedInternal, DispatcherPriority.Normal);
		}


		/// <summary>
		/// Occurs on servicePack check status event.
		/// </summary>
		/// <param name="e">The drive event arguments.</param>
		private void OnServicePackCheckStatus(DriveEventArgs e)
		{
			if (e == null)
			{
				return;
			}

			ServicePackStatus status = GetServicePackStatus(e.Channel, e.Node);
			// The status is published even when it is Error, so the requester always gets an
			// answer echoing the original arguments.
			eventAggregator?.GetEvent<ServicePackStatusEvent>().Publish(new ServicePackStatusEventArgs(status, e));
		}


		/// <summary>
		/// Called when a drive wants to install the service pack.
		/// </summary>
		/// <param name="e">The driveEventArgs.</param>
		private void OnServicePackInstall(DriveEventArgs e)
		{
			if (e == null)
			{
				return;
			}

			IDrive drive = driveService.GetDrive(e.Channel, e.Node);

			// A drive with a valid COM port gets the fault fixing page, which shows only if its
			// FB14 is active; otherwise the user sees an error dialog.
			if (IsConnectionToDriveValid(drive))
			{
				ShowFaultFixing(drive);
			}
			else
			{
				string content = LocalizationProvider.GetTranslation(TranslationKeys.ReflashActiveDriveContent);
				string title = LocalizationProvider.GetTranslation(TranslationKeys.ReflashActiveDriveTitle)?.ToUpper(CultureInfo.InvariantCulture);

				messageWindowService.Show(DialogType.ERROR, new DialogConfiguration(content, title, System.Windows.MessageBoxButton.OK), null, null);
			}
		}


		/// <summary>
		/// Called when a drive recovery is requested.
		/// </summary>
		/// <param name="e">The drive recovery request arguments.</param>
		private void OnDriveRecoveryRequested(DriveRecoveryRequestEventArgs e)
		{
			OnDriveRecoveryRequest(e?.Device as SerialPortDevice);
		}


		/// <summary>
		/// Starts the drive recovery if the FB14 connection is selected.
		/// </summary>
		/// <param name="serialPortDevice">The serial port device of the drive, if already known.</param>
		private void OnDriveRecoveryRequest(SerialPortDevice serialPortDevice = null)
		{
			if (!IsFb14ConnectionSelected())
			{
				return;
			}

			ShowDriveRecovery(serialPortDevice);
		}

		private void OnDriveRecoveryFinished(object _, ProgressStateEventArgs e)
		{
			// The window closes only when IsCloseEnabled is true; the fault fixing page still
			// opens on Success either way.
			CloseDriveRecoveryWindow();

			IActiveDrive activeDrive = activeDriveService.ActiveDrive;
			// Needs an active drive, since the page is keyed by its name, channel and node.
			if (activeDrive != null && e.ProgressState == ProgressState.Success)
			{
				OpenFaultFixingWindow(activeDrive.Name, activeDrive.Channel, activeDrive.DriveNode);
			}
		}


		/// <summary>
		/// Called when the service pack upload of a fault fixing page has finished.
		/// </summary>
		/// <param name="sender">The fault fixing view model.</param>
		/// <param name="e">The progress state event arguments.</param>
		private void OnServicePackUploadFinished(object sender, ProgressStateEventArgs e)
		{
			FaultFixingViewModel faultFixingViewModel = sender as FaultFixingViewModel;
			if (faultFixingViewModel == null)
			{
				return;
			}

			// Unsubscribes on every finish, so a page that finishes in any state but Finished no
			// longer reports to this module until it is reopened.
			faultFixingViewModel.ServicePackUploadFinished -= OnServicePackUploadFinished;

			if (e.ProgressState == ProgressState.Finished)
			{
				WindowActivator.CloseWindow<FaultFixingViewModel>(faultFixingViewModel);
				// Passing null makes ShowDriveRecovery discover the FB14 active drive itself;
				// nothing happens unless the FB14 connection is selected.
				OnDriveRecoveryRequest(null);
			}
		}


		/// <summary>
		/// Called when [window activated].
		/// </summary>
		/// <param name="viewModelId">The id of the activated view model.</param>
		private void OnWindowActivated(string viewModelId)
		{
			IActiveDrive drive = activeDriveService?.ActiveDrive;
			if (drive == null)
			{
				return;
			}

			// Acts only in the Service program and only once per active drive change, because
			// isFaultFixingPending is reset below even when no window exists.
			if (viewModelId == nameof(FaultFixingViewModel) && globalInfo.Program == ProgramType.Service && isFaultFixingPending)
			{
				if (WindowActivator.IsExist<FaultFixingViewModel>(drive.Name, drive.Channel, drive.DriveNode))
				{
					WindowActivator.ActivateWindow<FaultFixingViewModel>(drive.Name, drive.Channel, drive.DriveNode, string.Empty, null);
				}

				isFaultFixingPending = false;
			}
		}

		#endregion EVENT HANDLERS


		#region NAVIGATION MENU
		private void OnDriveListNavigationItemClicked(string driveName, int channel, int node)
		{
			// An already open loader for this drive is left as is and not brought to front.
			if (WindowActivator.IsExist<FirmwareLoaderViewModel>(driveName, channel, node))
			{
				return;
			}

			WindowActivator.ActivateWindow<FirmwareLoaderViewModel>(driveName, channel, node, TranslationKeys.FirmwareLoader, null);
		}

		private void OnFsoMenuItemClicked(object obj)
		{
			// Lazy query; Count and the later Where enumerate it again, each time calling
			// IsConnectionToDriveValid.
			IEnumerable<IDrive> validDrives = driveService.GetAllConnectedDrives().Where(d => IsConnectionToDriveValid(d));

			// Two separate dialogs tell the user whether no drive has a valid connection or no
			// valid drive supports FSO.
			if (validDrives.Count() == 0)
			{
				DialogConfiguration messageDialogConfiguration = new DialogConfiguration(LocalizationProvider.GetTranslation(TranslationKeys.UsedDriveOpenFirmwareManager), LocalizationProvider.GetTranslation(TranslationKeys.Information)?.ToUpper(CultureInfo.InvariantCulture), System.Windows.MessageBoxButton.OK);
				messageWindowService.Show(DialogType.INFO, messageDialogConfiguration, null, null);
				return;
			}

			List<IDrive> fsoDrives = validDrives.Where(d => IsFsoCapable(d)).ToList();

			if (fsoDrives.Count == 0)
			{
				DialogConfiguration messageDialogConfiguration = new DialogConfiguration(LocalizationProvider.GetTranslation(TranslationKeys.NoFsoCapableDrive), LocalizationProvider.GetTranslation(TranslationKeys.Information)?.ToUpper(CultureInfo.InvariantCulture), System.Windows.MessageBoxButton.OK);
				messageWindowService.Show(DialogType.INFO, messageDialogConfiguration, null, null);
				return;
			}

			ISelectDriveWindowProvider selectDriveWindowProvider = Container.Resolve<ISelectDriveWindowProvider>();
			selectDriveWindowProvider.SetDrives(fsoDrives);

			// Opens only when the dialog is confirmed and a drive was chosen.
			if (selectDriveWindowProvider.ShowDialog() && selectDriveWindowProvider.Selected != null)
			{
				OpenFsoFirmwareLoaderWindow(selectDriveWindowProvider.Selected.Name, selectDriveWindowProvider.Selected.Channel, selectDriveWindowProvider.Selected.DriveNode);
			}
		}
		#endregion NAVIGATION MENU


		#region PRIVATE METHODS


		/// <summary>
		/// Marks the fault fixing window to be brought to front and checks the active drive.
		/// </summary>
		private void OnActiveDriveChangedInternal()
		{
			// Set before the check so that OnWindowActivated can bring the fault fixing page to
			// front once it is activated; it is cleared after one use.
			isFaultFixingPending = true;
			CheckActiveDriveForFaults();
		}


		/// <summary>
		/// Shows the fault fixing page for the active drive, if no drive recovery is running.
		/// </summary>
		private void CheckActiveDriveForFaults()
		{
			// While drive recovery is open, fault fixing is not shown; recovery finishing with
			// Success opens it through OnDriveRecoveryFinished instead.
			if (WindowActivator.IsExist<DriveRecoveryViewModel>(driveRecoveryWindowId))
			{
				return;
			}

			IDrive activeDrive = activeDriveService?.ActiveDrive;
			ShowFaultFixing(activeDrive);
		}


		/// <summary>
		/// Reopens the fault fixing page of the given drive, if the drive is FB14 active.
		/// </summary>
		/// <param name="drive">The drive.</param>
		private void ShowFaultFixing(IDrive drive)
		{
			if (drive == null || !IsFb14Active(drive))
			{
				return;
			}

			CloseFaultFixingWindow(drive);
			OpenFaultFixingWindow(drive.Name, drive.Channel, drive.DriveNode);
		}


		/// <summary>
		/// Returns true if the FB14 of the given drive is active, otherwise false.
		/// </summary>
		/// <param name="drive">The drive.</param>
		/// <returns>True if the FB14 of the given drive is active, otherwise false.</returns>
		private bool IsFb14Active(IDrive drive)
		{
			if (!IsConnectionToDriveValid(drive))
			{
				return false;
			}

			try
			{
				// Any exception from the checker is logged and treated as inactive, so a failing
				// drive makes no fault fixing window appear.
				return fb14FaultChecker.IsFb14Active(drive);
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString());
				return false;
			}
		}


		/// <summary>
		/// Closes the drive recovery page if closing is enabled.
		/// </summary>
		private void CloseDriveRecoveryWindow()
		{
			DriveRecoveryViewModel driveRecoveryViewModel = WindowActivator.GetViewModel<DriveRecoveryViewModel>(driveRecoveryWindowId);

			if (driveRecoveryViewModel != null && driveRecoveryViewModel.IsCloseEnabled)
			{
				driveRecoveryViewModel.DriveRecoveryFinished -= OnDriveRecoveryFinished;
				WindowActivator.CloseWindow<DriveRecoveryViewModel>(driveRecoveryWindowId);
			}
		}


		/// <summary>
		/// Closes the fault fixing page of the given drive.
		/// </summary>
		/// <param name="drive">The drive.</param>
		private void CloseFaultFixingWindow(IDrive drive)
		{
			if (drive == null)
			{
				return;
			}

			FaultFixingViewModel faultFixingViewModel = WindowActivator.GetViewModel<FaultFixingViewModel>(drive.Name, drive.Channel, drive.DriveNode);
			if (faultFixingViewModel == null)
			{
				return;
			}

			// Removed before the early return so that the += in OpenFaultFixingWindow never leaves
			// two handlers on the same page.
			faultFixingViewModel.ServicePackUploadFinished -= OnServicePackUploadFinished;

			// Returns after unsubscribing but before closing, so a page already bound to this
			// drive stays open; ShowFaultFixing then reopens it through OpenFaultFixingWindow,
			// which attaches the handler again exactly once.
			if (Equals(faultFixingViewModel.Drive, drive))
			{
				return;
			}

			// A page reporting CanClose as false is left open, and OpenFaultFixingWindow then acts
			// on that page instead.
			if (faultFixingViewModel.CanClose)
			{
				WindowActivator.CloseWindow<FaultFixingViewModel>(faultFixingViewModel);
			}
		}


		/// <summary>
		/// Opens the fault fixing page of the given drive.
		/// </summary>
		/// <param name="driveName">The drive name.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="node">The node.</param>
		private void OpenFaultFixingWindow(string driveName, int channel, int node)
		{
			FaultFixingViewModel faultFixingViewModel = WindowActivator.ActivateWindow<FaultFixingViewModel>(driveName, channel, node, TranslationKeys.FaultFixing, IsFaultFixingViewModelValid);

			if (faultFixingViewModel != null)
			{
				faultFixingViewModel.ServicePackUploadFinished += OnServicePackUploadFinished;
			}
		}


		/// <summary>
		/// Opens the FSO firmware loader page of the given drive.
		/// </summary>
		/// <param name="driveName">The drive name.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="node">The node.</param>
		private void OpenFsoFirmwareLoaderWindow(string driveName, int channel, int node)
		{
			// Same rule as the standard loader: an open page for the drive is not activated again.
			if (WindowActivator.IsExist<FsoFirmwareLoaderViewModel>(driveName, channel, node))
			{
				return;
			}

			WindowActivator.ActivateWindow<FsoFirmwareLoaderViewModel>(driveName, channel, node, TranslationKeys.FsoFirmwareLoader,
				(IViewModel viewModel, ref string translationKey) => viewModel is FsoFirmwareLoaderViewModel fsoViewModel && fsoViewModel.InitializeAndLogin());
		}


		/// <summary>
		/// Opens the drive recovery page; discovers the FB14 active drive if no device is given.
		/// </summary>
		/// <param name="initialDevice">The serial port device of the drive, if already known.</param>
		private async void ShowDriveRecovery(SerialPortDevice initialDevice)
		{
			// Only one drive recovery window exists at a time, keyed by driveRecoveryWindowId, so
			// a second request while one is open is dropped before any discovery runs.
			if (WindowActivator.IsExist<DriveRecoveryViewModel>(driveRecoveryWindowId))
			{
				return;
			}

			SerialPortDevice device = initialDevice;

			if (device == null || device == SerialPortDevice.Empty)
			{
				device = await fb14DriveExplorer.DiscoverDriveWithFB14ActiveAsync();
			}

			// The view model gets its own explorer resolved from the container rather than the
			// module's fb14DriveExplorer; the window opens only if Initialize returns true, and a
			// null result leaves no handler attached.
			DriveRecoveryViewModel driveRecoveryViewModel = WindowActivator.ActivateWindow<DriveRecoveryViewModel>(driveRecoveryWindowId, TranslationKeys.DriveRecovery, true,
				(IViewModel viewModel, ref string translationKey) => (viewModel as DriveRecoveryViewModel)?.Initialize(Container.Resolve<IFB14DriveExplorer>(), device) ?? false);

			if (driveRecoveryViewModel != null)
			{
				// Detached again in CloseDriveRecoveryWindow before the window closes, so each
				// open window holds one subscription.
				driveRecoveryViewModel.DriveRecoveryFinished += OnDriveRecoveryFinished;
			}
		}


		/// <summary>
		/// Returns true if the given view model is a valid fault fixing page.
		/// </summary>
		/// <param name="viewModel">The view model instance.</param>
		/// <param name="translationKey">The translation key.</param>
		/// <returns>True if view model matches, otherwise false.</returns>
		private bool IsFaultFixingViewModelValid(IViewModel viewModel, ref string translationKey)
		{
			return viewModel is FaultFixingViewModel faultFixingViewModel && faultFixingViewModel.IsValid;
		}


		/// <summary>
		/// Returns true if the given drive is a valid connection, otherwise false.
		/// </summary>
		/// <param name="drive">The drive.</param>
		/// <returns>True if the given drive is a valid connection, otherwise false.</returns>
		protected internal static bool IsConnectionToDriveValid(Core.Lib.Interface.IDrive drive)
		{
			// A null drive or null properties become an empty address, which ComPort judges; no
			// null reaches the constructor.
			return new ComPort(drive?.DriveProperties?.ChannelAddress ?? "").IsValid;
		}


		/// <summary>
		/// Returns true if the FB14 connection is selected.
		/// </summary>
		/// <returns>True if the FB14 connection is selected, otherwise false.</returns>
		private static bool IsFb14ConnectionSelected()
		{
			return InstanceContainer.ConnectionOptions == ConnectionEnum.FB14;
		}


		/// <summary>
		/// Safes the drives with firmware-manager-active-pages in fwmActiveDrives-list.
		/// </summary>
		/// <returns>The view models of all open firmware manager pages.</returns>
		private IList<IDriveViewModel> GetAllActiveFwmPages()
		{
			// Gathers fault fixing, firmware loader and FSO loader pages so CanClose asks every
			// firmware manager window.
			IList<FaultFixingViewModel> faultFixingViewModels = WindowActivator.GetViewModels<FaultFixingViewModel>();
			IList<FirmwareLoaderViewModel> firmwareLoaderViewModel = WindowActivator.GetViewModels<FirmwareLoaderViewModel>();
			IList<FsoFirmwareLoaderViewModel> fsoFirmwareLoaderViewModel = WindowActivator.GetViewModels<FsoFirmwareLoaderViewModel>();

			List<IDriveViewModel> fwmPages = new List<IDriveViewModel>();
			fwmPages.AddRange(faultFixingViewModels);
			fwmPages.AddRange(firmwareLoaderViewModel);
			fwmPages.AddRange(fsoFirmwareLoaderViewModel);


			return fwmPages;
		}


		/// <summary>
		/// Initializes the command which is used for drag and drop functionality and navigation bar.
		/// </summary>
		private void AddDriveNavigationItem()
		{
			IconService.RegisterIcon(DriveNavigationOptionName.FirmwareManager, typeof(FirmwareManagerIcon));
			base.AddDriveNavigationItem(DriveNavigationOptionName.FirmwareManager, ref driveNavigationItem, OnDriveListNavigationItemClicked);
		}


		/// <summary>
		/// Initializes the import menu item.
		/// </summary>
		private void InitImportMenuItem()
		{
			var command = ImportMenuCommand = new DelegateCommand<object>(OnFsoMenuItemClicked);
			command.IsActive = true;

			menubar.Add(ModuleName, (string)MenuItemFirmwareManager, ImportMenuCommand, null, MenubarCategory.Problems, null, _parameterIcon);
		}


		/// <summary>
		/// Subscribes the window activation and service pack events.
		/// </summary>
		private void SubscribeEvents()
		{
			if (eventAggregator != null)
			{
				var windowActivatedEvent = eventAggregator.GetEvent<WindowActivatedEvent>();
				if (windowActivatedEvent != null)
				{
					windowActivatedEvent.Subscribe(OnWindowActivated);
				}
			}

			if (eventAggregator != null)
			{
				var checkServicePackEvent = eventAggregator.GetEvent<ServicePackCheckStatusEvent>();
				if (checkServicePackEvent != null)
				{
					checkServicePackEvent.Subscribe(OnServicePackCheckStatus);
				}
			}

			if (eventAggregator != null)
			{
				var servicePackInstallEvent = eventAggregator.GetEvent<ServicePackInstallationRequestEvent>();
				if (servicePackInstallEvent != null)
				{
					servicePackInstallEvent.Subscribe(OnServicePackInstall);
				}
			}
		}


		/// <summary>
		/// Checks if the given drive is a FB14 or Tennis ball.
		/// </summary>
		/// <param name="drive">The drive.</param>
		/// <returns>True if the channel address of the drive matches, otherwise false.</returns>
		private bool IsDriveFb14OrTennisBall(IDrive drive)
		{
			// In the Service program no drive counts as FB14 or Tennis ball.
			if (globalInfo.Program == ProgramType.Service)
			{
				return false;
			}

			if (drive == null || drive.DriveProperties == null)
			{
				return false;
			}

			if (drive.DriveProperties.SourceType != DataSourceType.SerialPort)
			{
				return false;
			}

			string channelAddress = drive.DriveProperties.ChannelAddress;
			if (string.IsNullOrEmpty(channelAddress))
			{
				return false;
			}

			// Matches the whole channel address against one of the three names, since each is
			// anchored with ^ and $.
			return DriveNameRegex.IsMatch(channelAddress);
		}


		/// <summary>
		/// Checks if the given drive supports FSO.
		/// </summary>
		/// <param name="drive">The drive.</param>
		/// <returns>True if the drive supports FSO, otherwise false.</returns>
		private bool IsFsoCapable(IDrive drive)
		{
			if (drive == null)
			{
				return false;
			}

			bool hasFsoFeature = databaseFeatures.ItemExist(drive.DriveProperties, null, DatabaseFeatureKeys.FsoSupport);
			bool hasExtendedFsoFeature = databaseFeatures.ItemExist(drive.DriveProperties, null, DatabaseFeatureKeys.FsoSupportExtended);

			// The database feature is the first gate; the verifier asks the drive itself only when
			// one of the two feature keys exists.
			if (hasFsoFeature || hasExtendedFsoFeature)
			{
				return fsoSupportVerifier.IsFsoSupported(drive);
			}

			return false;
		}


		/// <summary>
		/// Method is used to retrieve relevant information about current drive.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="node">The node.</param>
		/// <returns>The service pack status of the drive.</returns>
		protected internal ServicePackStatus GetServicePackStatus(int channel,int node)
		{
			// Error is the default for a missing drive and for any exception from the fault
			// checker, so callers never see an exception.
			ServicePackStatus status = ServicePackStatus.Error;
			try
			{
				IDrive drive = driveService.GetDrive(channel, node);
				if (drive == null)
				{
					status = ServicePackStatus.Error;
				}
				else
				{
					status = fb14FaultChecker.ReadStatus(drive);
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString());
				status = ServicePackStatus.Error;
			}
			return status;
		}
		#endregion PRIVATE METHODS

		#region STATIC METHODS

		/// <summary>
		/// Static constructor.
		/// </summary>
		static FirmwareManagerModule()
		{}
		#endregion STATIC METHODS
	}
}
