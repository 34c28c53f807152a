/*
 * Works out which drive toolbar commands are enabled (start, stop, coast stop, reset, set
 * reference, local/remote switch) for the service's active drive, and forwards those commands to
 * that drive. The constructor and the active-drive-changed handler rebuild a DriveStateInfo
 * through UpdateCurrentDriveConfig. That state's property changes, drive connection failures and
 * user authentication changes all lead to UpdateControlsByCurrentDriveConfig, which rewrites every
 * Enable flag. The Enable setters and LocalRemoteControlControllable each raise
 * ControlStateChangedEvent. A local/remote switch sets IsRequesting and starts a timer, and the
 * flag is cleared when the timer elapses or when the state reports an "IsFrequencyOk" change.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Properties;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Timers;

namespace Core.Modules.DriveControlToolbar
{
	public class DriveControlManager : IDriveControlManager, IDisposable
	{
		private readonly ICustomLogger logger;

		private IActiveDrive activeDrive;

		private DriveStateInfo driveStateInfo;

		/// <summary>
		/// Refers to the same timer as _timerLocalControl; the Elapsed handler compares its sender
		/// against this so a tick from a timer that has already been replaced is ignored.
		/// </summary>
		private Timer timerLocalControl;

		private IDriveService driveService;

		private bool enableCoastStop;

		private bool enableLocalControl = false;

		private bool enableReset;

		private bool enableSetReference;

		private bool enableStart;

		private bool enableStop;

		private IEventAggregator eventAggregator;

		private bool isLocalRemoteControlControllable;

		/// <summary>
		/// True while a local/remote switch sent to the drive has not yet been confirmed or timed
		/// out.
		/// </summary>
		private bool isRequesting = false;

		private Timer _timerLocalControl;

		private readonly IUsageAnalyticsCollector _usageAnalyticsCollector;

		public event EventHandler ControlStateChangedEvent;

		public bool EnableCoastStop
		{
			get
			{
				return enableCoastStop;
			}
			set
			{
				enableCoastStop = value;
				OnControlStateChangedEvent();
			}
		}

		public bool EnableLocalControl
		{
			get
			{
				return enableLocalControl;
			}
			set
			{
				enableLocalControl = value;
				OnControlStateChangedEvent();
			}
		}

		public bool EnableReset
		{
			get
			{
				// Reports false whenever the active drive is not local and has an empty channel
				// address, whatever flag was last stored.
				if (activeDrive != null && ((IUiDrive)activeDrive).DriveProperties.ChannelAddress == "" && !activeDrive.IsLocal)
				{
					return false;
				}
				return enableReset;
			}
			set
			{
				enableReset = value;
				OnControlStateChangedEvent();
			}
		}

		public bool EnableSetReference
		{
			get
			{
				return enableSetReference;
			}
			set
			{
				enableSetReference = value;
				OnControlStateChangedEvent();
			}
		}

		public bool EnableStart
		{
			get
			{
				return enableStart;
			}
			set
			{
				enableStart = value;
				OnControlStateChangedEvent();
			}
		}

		public bool EnableStop
		{
			get
			{
				return enableStop;
			}
			set
			{
				enableStop = value;
				OnControlStateChangedEvent();
			}
		}

		public DriveStateInfo ActiveDriveState
		{
			get
			{
				return driveStateInfo;
			}
			set
			{
				driveStateInfo = value;
				// Recomputes every Enable flag from the assigned state.
				UpdateControlsByCurrentDriveConfig();
			}
		}

		public bool IsRequesting
		{
			get
			{
				// With local control disabled in settings this always reads true, which blocks
				// reference setting and both switch methods and makes
				// LocalRemoteControlControllable false.
				if (Settings.Default.DisableLocalControl)
				{
					return true;
				}
				return isRequesting;
			}
			private set
			{
				isRequesting = value;
			}
		}

		public bool LocalRemoteControlControllable
		{
			get
			{
				if (Settings.Default.DisableLocalControl)
				{
					return false;
				}
				// A pending request makes the switch uncontrollable until it is cleared.
				if (!IsRequesting)
				{
					return isLocalRemoteControlControllable;
				}
				return false;
			}
			set
			{
				isLocalRemoteControlControllable = value;
				OnControlStateChangedEvent();
			}
		}

		public DriveControlManager(IDriveService driveService, IEventAggregator eventAggregator, ICustomLogger logger, IUsageAnalyticsCollector usageAnalyticsCollector)
		{
			// Runs before any dependency is assigned, so Initialize and its overrides must not use
			// the logger, services or analytics collector.
			Initialize();
			this.eventAggregator = eventAggregator;
			if (this.eventAggregator != null)
			{
				this.eventAggregator.GetEvent<UserAuthenticationStateChangedEvent>().Subscribe(OnUserAuthenticationStateChanged);
			}
			this.logger = logger;
			this.driveService = driveService;
			if (this.driveService != null)
			{
				this.driveService.ActiveDriveChanged += DriveService_ActiveDriveChanged;
				activeDrive = (IActiveDrive)this.driveService.GetActiveDrive();
			}
			if (activeDrive != null)
			{
				((IUiDrive)activeDrive).DriveConnectionFailure += DriveService_DriveConnectionFailure;
			}
			_usageAnalyticsCollector = usageAnalyticsCollector;
			// Runs even with no active drive; in that case every flag ends up false because
			// UpdateControlsByCurrentDriveConfig checks for a null drive.
			UpdateCurrentDriveConfig();
		}

		public void Dispose()
		{
			if (driveStateInfo != null)
			{
				driveStateInfo.PropertyChanged -= DriveStateInfo_PropertyChanged;
				driveStateInfo.Dispose();
				driveStateInfo = null;
			}
			if (activeDrive != null)
			{
				((IUiDrive)activeDrive).DriveConnectionFailure -= DriveService_DriveConnectionFailure;
				activeDrive = null;
			}
			if (_timerLocalControl != null)
			{
				_timerLocalControl.Stop();
				_timerLocalControl.Elapsed -= _timerLocalControl_Elapsed;
				_timerLocalControl.Dispose();
				_timerLocalControl = null;
			}
			// Only an alias of the timer disposed above, so it is just cleared.
			timerLocalControl = null;
			if (driveService != null)
			{
				driveService.ActiveDriveChanged -= DriveService_ActiveDriveChanged;
				driveService = null;
			}
			if (eventAggregator != null)
			{
				eventAggregator.GetEvent<UserAuthenticationStateChangedEvent>().Unsubscribe(OnUserAuthenticationStateChanged);
				eventAggregator = null;
			}
		}

		public void RefreshState()
		{
			// If the service returns null, the previous state object and flags are kept.
			activeDrive = (IActiveDrive)driveService.GetActiveDrive();
			if (activeDrive != null)
			{
				UpdateCurrentDriveConfig();
			}
		}

		protected virtual void Initialize()
		{
			IsRequesting = false;
			InitializeLocalControlTimer();
		}

		protected void InitializeLocalControlTimer()
		{
			Timer timer = new Timer();
			// Starts in the stopped state; the interval is the settings timeout that bounds how
			// long a switch request may stay pending.
			timer.Interval = Settings.Default.ControlPanelTimeout;
			_timerLocalControl = timer;
			_timerLocalControl.Elapsed += _timerLocalControl_Elapsed;
			timerLocalControl = _timerLocalControl;
		}

		protected void ReInitializeLocalControlTimer()
		{
			try
			{
				// Replaces the timer with a fresh stopped one, which cancels any pending timeout;
				// failures are only logged.
				_timerLocalControl.Stop();
				_timerLocalControl.Elapsed -= _timerLocalControl_Elapsed;
				_timerLocalControl.Dispose();
				InitializeLocalControlTimer();
			}
			catch (Exception ex)
			{
				logger.Error("Manager: RecreateTimer: " + ex.Message);
			}
		}

		private void DriveService_DriveConnectionFailure(object sender, DriveConnectionFailureEventArgs e)
		{
			if (activeDrive != null)
			{
				UpdateControlsByCurrentDriveConfig();
			}
		}

		private void _timerLocalControl_Elapsed(object sender, ElapsedEventArgs e)
		{
			// A tick raised by a timer that has already been swapped out fails this check and
			// changes nothing.
			if (sender as Timer == timerLocalControl)
			{
				ReInitializeLocalControlTimer();
				// The change event fires before the flag is cleared, so handlers reading
				// IsRequesting during this event still see true.
				OnControlStateChangedEvent();
				IsRequesting = false;
			}
		}

		private void OnUserAuthenticationStateChanged(UserAuthenticationStateChangedEventArgs e)
		{
			UpdateControlsByCurrentDriveConfig();
			OnControlStateChangedEvent();
		}

		public bool CoastStopActiveDrive()
		{
			if (activeDrive != null && EnableCoastStop)
			{
				activeDrive.CoastStop();
				return true;
			}
			return false;
		}

		public void RemoteReferenceToLocalControl()
		{
			// Switches without starting the timeout and ends any pending request at once.
			activeDrive.SetToLocalControl();
			if (IsRequesting)
			{
				IsRequesting = false;
			}
		}

		public void RemoveActiveDriveFromLocalControl()
		{
			// Only allowed while the drive is in local control and nothing is pending; setting the
			// flag before calling the drive makes a second call refuse until the request ends.
			if (EnableLocalControl && !IsRequesting)
			{
				IsRequesting = true;
				activeDrive.RemoveFromLocalControl();
				try
				{
					_timerLocalControl.Start();
				}
				catch (Exception ex)
				{
					logger.Error("Manager: RemoveDrive Start: " + ex.Message);
				}
			}
			else
			{
				logger.Debug($"Manager: RemoveDrive OnBeforeLocalControlChanged: EnableLocalControl {EnableLocalControl}, IsRequesting {IsRequesting}");
			}
		}

		public bool ResetActiveDrivesFaults()
		{
			if (activeDrive != null && EnableReset)
			{
				activeDrive.ResetFaults();
				_usageAnalyticsCollector.PublishEventData("Motion.Drive.RaisingToolbarControl.Cw.ResetActiveDriveFaults");
				// The connection event is built with its fourth argument true and the default
				// ConnectionEventType, and is raised through the drive's parameter source when
				// both the instance and the source exist.
				ConnectionChangedEventArgs connectionChangedEvent = new ConnectionChangedEventArgs(activeDrive.Name, activeDrive.Channel, activeDrive.DriveNode, true, default(ConnectionEventType));
				IDeviceDrive deviceDrive = (IDeviceDrive)activeDrive.GetDriveInstance();
				if (deviceDrive != null)
				{
					IDriveParameterSource parameterSource = (IDriveParameterSource)deviceDrive.GetParameterSource();
					if (parameterSource != null)
					{
						parameterSource.RaiseConnectionEvent(connectionChangedEvent);
					}
				}
				return true;
			}
			return false;
		}

		public void SetActiveDriveToLocalControl()
		{
			// Mirrors the removal path: only allowed while the drive is not in local control and
			// nothing is pending.
			if (!EnableLocalControl && !IsRequesting)
			{
				IsRequesting = true;
				activeDrive.SetToLocalControl();
				try
				{
					_timerLocalControl.Start();
				}
				catch (Exception ex)
				{
					logger.Error("Manager: SetDrive Start: " + ex.Message);
				}
			}
		}

		public void SetReferenceToActiveDrive(double value)
		{
			if (activeDrive == null)
			{
				return;
			}
			if (EnableSetReference && !IsRequesting)
			{
				activeDrive.SetReference(value);
			}
		}

		public bool StartActiveDrive()
		{
			if (activeDrive != null && EnableStart)
			{
				activeDrive.Start();
				// Without polling no fresh state arrives from the drive, so stop and coast stop
				// are enabled here directly.
				if (InstanceContainer.PollingDisabled)
				{
					EnableStop = true;
					EnableCoastStop = true;
				}
				_usageAnalyticsCollector.PublishEventData("Motion.Drive.RaisingToolbarControl.Cw.Start");
				return true;
			}
			return false;
		}

		public bool StopActiveDrive()
		{
			if (activeDrive != null && EnableStop)
			{
				activeDrive.Stop();
				_usageAnalyticsCollector.PublishEventData("Motion.Drive.RaisingToolbarControl.Cw.Stop");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Start rule: no fault and in local control; polling mode is not considered.
		/// </summary>
		private bool EnableStateLevel2()
		{
			if (driveStateInfo.IsInFault)
			{
				return false;
			}
			return driveStateInfo.IsInLocalControl;
		}

		/// <summary>
		/// Coast stop additionally needs the drive running. Example with polling on, local control,
		/// no fault and not running: start and stop are enabled, coast stop is not.
		/// </summary>
		private bool EnableStateLevel3()
		{
			if (InstanceContainer.PollingDisabled)
			{
				return true;
			}
			if (driveStateInfo.IsInFault)
			{
				return false;
			}
			if (!driveStateInfo.IsInLocalControl)
			{
				return false;
			}
			return driveStateInfo.IsRunning;
		}

		/// <summary>
		/// Stop rule: no fault and in local control, or always when polling is disabled.
		/// </summary>
		private bool EnableStateLevel4()
		{
			if (InstanceContainer.PollingDisabled)
			{
				return true;
			}
			if (driveStateInfo.IsInFault)
			{
				return false;
			}
			return driveStateInfo.IsInLocalControl;
		}

		private void DriveService_ActiveDriveChanged(object sender, EventArgs e)
		{
			// Moves the connection-failure subscription from the old drive to the new one so
			// failures of a drive that is no longer active do not reach this manager.
			if (activeDrive != null)
			{
				((IUiDrive)activeDrive).DriveConnectionFailure -= DriveService_DriveConnectionFailure;
			}
			activeDrive = (IActiveDrive)driveService.GetActiveDrive();
			if (activeDrive != null)
			{
				((IUiDrive)activeDrive).DriveConnectionFailure += DriveService_DriveConnectionFailure;
			}
			UpdateCurrentDriveConfig();
		}

		private void DriveStateInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			UpdateControlsByCurrentDriveConfig();
			// A frequency-ok change ends a pending switch and cancels its timeout by recreating
			// the timer.
			if (e.PropertyName == "IsFrequencyOk")
			{
				IsRequesting = false;
				ReInitializeLocalControlTimer();
			}
			OnControlStateChangedEvent();
		}

		private void OnControlStateChangedEvent()
		{
			this.ControlStateChangedEvent?.Invoke(this, EventArgs.Empty);
		}

		private void UpdateCurrentDriveConfig()
		{
			try
			{
				if (driveStateInfo != null)
				{
					// Detaches from the old state object so its changes no longer reach this
					// manager.
					driveStateInfo.PropertyChanged -= DriveStateInfo_PropertyChanged;
				}
			}
			catch
			{
			}
			driveStateInfo = new DriveStateInfo(activeDrive, logger);
			driveStateInfo.PropertyChanged += DriveStateInfo_PropertyChanged;
			UpdateControlsByCurrentDriveConfig();
			OnControlStateChangedEvent();
		}

		private void UpdateControlsByCurrentDriveConfig()
		{
			// Each property assignment below raises ControlStateChangedEvent, so one update raises
			// seven events.
			if (activeDrive != null && activeDrive.IsConnected && activeDrive.IsUserAuthenticated)
			{
				if (!activeDrive.IsDriveControlBlocked())
				{
					LocalRemoteControlControllable = true;
					EnableLocalControl = driveStateInfo.IsInLocalControl;
					EnableSetReference = driveStateInfo.IsReferenceAllowed;
					EnableReset = driveStateInfo.IsInFault;
					EnableStart = EnableStateLevel2();
					EnableStop = EnableStateLevel4();
					EnableCoastStop = EnableStateLevel3();
				}
				else
				{
					// While drive control is blocked, stop still follows the level-4 rule and the
					// switch stays controllable, but every other command is disabled.
					LocalRemoteControlControllable = true;
					EnableLocalControl = false;
					EnableSetReference = false;
					EnableReset = false;
					EnableStart = false;
					EnableStop = EnableStateLevel4();
					EnableCoastStop = false;
				}
			}
			else
			{
				LocalRemoteControlControllable = false;
				EnableLocalControl = false;
				EnableSetReference = false;
				EnableReset = false;
				EnableStart = false;
				EnableStop = false;
				EnableCoastStop = false;
			}
		}
	}
}
