using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Core.Lib.UsageAnalytics;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.Utils;
using Microsoft.Practices.Prism.Commands;
using Core.Modules.DriveControlToolbar.View;
using Core.Lib.BaseClass;
using Core.UserControls.Dialogs;
using Core.Services;
using System.Runtime.CompilerServices;

namespace Core.Modules.DriveControlToolbar.ViewModel
{
	public partial class DriveControlToolbarViewModel : ViewModelBase<DriveControlToolbarView>, IDisposable, IDriveControlToolbarManager
	{
		private readonly IDriveAdapterContainer _driveAdapterContainer;
		private readonly IIconContainer _iconContainer;
		private readonly ICustomLogger _logger;
		private readonly IUsageAnalyticsCollector _analyticsCollector;

		private IActiveDrive _activeDrive;
		private Visibility _activeDriveFault = Visibility.Collapsed;
		private Style _activeDriveRunningDirectionArrowStyle;
		private Visibility _activeDriveStatusFaulted = Visibility.Collapsed;
		private Visibility _activeDriveStatusStopped = Visibility.Collapsed;
		private Binding _activeDriveStatusText;
		private Visibility _activeDriveStatusWarning = Visibility.Collapsed;
		private Visibility _driveconnectionstatus_connected = Visibility.Collapsed;
		private Visibility _driveconnectionstatus_connecting = Visibility.Collapsed;
		private Visibility _driveconnectionstatus_disconnected = Visibility.Collapsed;
		private Visibility _driveconnectionstatus_reconnecting = Visibility.Collapsed;
		private IDispatcherProxy _dispatcher;
		private bool _disposed = false;
		private Core.Lib.Interface.IDriveControlManager _driveControlManager;
		private IDriveService _driveService;
		private UserControl _fgDriveStatus_status;
		private UserControl _fgDriveStatus_status_DriveNotConnected;
		private UserControl _fgDriveStatus_status_faulted;
		private UserControl _fgDriveStatus_status_warning;
		private ILocalizationProvider loc;
		private string _referencesType;
		private bool _richtigerPfeil = false;
		private DelegateCommand<object> _coastStopCommand;
		private DelegateCommand<object> _resetFaultCommand;
		private DelegateCommand<object> _setLocalCommand;
		private DelegateCommand<object> _setReferenceCommand;
		private DelegateCommand<object> _startCommand;
		private DelegateCommand<object> _stepCommand;
		private DelegateCommand<object> _stepConfigurationCommand;
		private DriveStepConfiguration _stepConfiguration;
		private DelegateCommand<object> _stopCommand;

		#region Properties

		public string ActiveDriveActiveReference
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// While no drive is assigned, these getters return neutral values (empty text, 0,
				// false) so that bindings never reach Controller.
				if (_activeDrive == null || !_activeDrive.IsAssigned) return string.Empty;
				return _activeDrive.Controller.ActiveReference;
			}
		}

		public double ActiveDriveReferenceMax
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if ((_activeDrive == null || !(_activeDrive.IsAssigned))) return 0; 
				return _activeDrive.Controller.MaxReference;
			}
		}

		public double ActiveDriveReferenceMin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if ((_activeDrive == null || !(_activeDrive.IsAssigned))) return 0; 
				return _activeDrive.Controller.MinReference;
			}
		}

		public string ActiveDriveReferenceUnit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_activeDrive == null || !(_activeDrive.IsAssigned)) return string.Empty;
				return _activeDrive.Controller.GetControllerReferenceUnit();
			}
		}

		public bool ActiveDriveRunningDirection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_activeDrive == null || !(_activeDrive.IsAssigned)) return false;
				return _activeDrive.Controller.ActualRunningDirection;
			}
		}

		public string ActiveDriveSpeedActual
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_activeDrive != null && _activeDrive.IsAssigned)
				{
					return _activeDrive.Controller.ActualSpeed;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public bool ActiveDriveSupportsMinMaxValues
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Short-circuiting keeps Controller from being touched unless a drive is assigned.
				return (_activeDrive != null 
					&& _activeDrive.IsAssigned
					&& _activeDrive.Controller.SupportsMinMaxValues);
			}
		}

		public DelegateCommand<object> CoastStopCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _coastStopCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _coastStopCommand = value; }
		}

		public Core.Lib.Interface.IDriveControlManager DriveControlManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _driveControlManager; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._driveControlManager = value;
				OnPropertyChanged("DriveControlManager");
			}
		}

		public FrameworkElement GetControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return base.View; }
		}

		public bool IsLocalControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// When the drive reports SRV control priority, local control is shown as off
				// regardless of what the manager says.
				if (_activeDrive != null && _activeDrive.Controller.HasSRVControlPriority) return false;
				// DriveControlManager must be assigned before this getter is read when there is no
				// drive or the drive lacks SRV priority.
				return DriveControlManager.IsLocalControl;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		public string ReferencesType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _referencesType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_referencesType = value;
				OnPropertyChanged("ReferencesType");
			}
		}

		public DelegateCommand<object> ResetFaultCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _resetFaultCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _resetFaultCommand = value; }
		}

		public DelegateCommand<object> SetLocalCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _setLocalCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _setLocalCommand = value; }
		}

		public DelegateCommand<object> SetReferenceCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _setReferenceCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _setReferenceCommand = value; }
		}

		public DelegateCommand<object> StartCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _startCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _startCommand = value; }
		}

		public DelegateCommand<object> StepCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _stepCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _stepCommand = value; }
		}

		public DelegateCommand<object> StepConfigCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _stepConfigurationCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _stepConfigurationCommand = value; }
		}

		public DriveStepConfiguration StepConfiguration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _stepConfiguration; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _stepConfiguration = value; }
		}

		public DelegateCommand<object> StopCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _stopCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _stopCommand = value; }
		}

		private bool IsConnected
		{
			// A missing drive service counts as not connected.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _driveService?.GetDriveSerialPortIsConnected() == true; }
		}

		#endregion

		/// <summary>
		/// Writes the torque step enable bit, then loads the current speed or torque reference from
		/// process data into TargetReferenceValue. StepConfiguration and _activeDrive are
		/// dereferenced without checks, so both must be set before calling.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyStepConfigSettings()
		{
			// The enable bit is written only when TorqueStepEnable has a value. An empty enable
			// address clears that value instead, so no write is attempted and the setting doesn't
			// persist with nothing to apply it to.
			if (StepConfiguration.TorqueStepEnable.HasValue)
			{
				if (string.IsNullOrEmpty(StepConfiguration.TorqueStepEnableCommand))
				{
					StepConfiguration.TorqueStepEnable = null;
				}
				else
				{
					// Addresses are dot-separated, with the bit offset in the second segment and
					// the bit length in the third. For example, "X.16.1" gives offset 16 and
					// length 1. Addresses with fewer than three segments are skipped without a
					// write.
					string[] enableArr = StepConfiguration.TorqueStepEnableCommand.Split('.');
					if (enableArr.Length >= 3)
					{
						int enableBitOffset = StringUtils.TryParseDecimal(enableArr[1]);
						int enableBitLength = StringUtils.TryParseDecimal(enableArr[2]);
						bool enable = StepConfiguration.TorqueStepEnable.Value;
						_driveService.SetProcessDataValue(_activeDrive.Id, enableBitOffset, enableBitLength, enable);
					}
				}
			}

			// With no step command type there is nothing to read, so the target is reset to 0. The
			// enable write above has already happened by this point.
			if (StepConfiguration.CommandType == DriveStepCommandType.None)
			{
				StepConfiguration.TargetReferenceValue = 0d;
				return;
			}

			string address = string.Empty;
			if (StepConfiguration.CommandType == Core.UserControls.Dialogs.DriveStepCommandType.Speed)
			{
				address = StepConfiguration.SpeedCommand;
			}
			else if (StepConfiguration.CommandType == Core.UserControls.Dialogs.DriveStepCommandType.Torque)
			{
				address = StepConfiguration.TorqueCommand;
			}

			// A missing address for the selected command type leaves TargetReferenceValue
			// unchanged rather than zeroing it.
			if (string.IsNullOrEmpty(address)) return;

			string[] refArr = address.Split('.');
			if (refArr.Length < 3) return;

			int start = StringUtils.TryParseDecimal(refArr[1]);
			int size = StringUtils.TryParseDecimal(refArr[2]);
			object newVal = ((Core.Lib.Interface.IDriveParameter)_driveService.GetProcessDataValue(_activeDrive.Id, start, size)).Value;

			// If the process data value can't be converted to a double, the target falls back to 0
			// rather than throwing into the UI.
			try
			{
				StepConfiguration.TargetReferenceValue = Convert.ToDouble(newVal);
			}
			catch
			{
				StepConfiguration.TargetReferenceValue = 0d;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsValidActiveReferenceValue(string userInputReference)
		{
			double refVal;
			// double.TryParse uses the current culture, so the decimal separator follows the
			// user's locale.
			if (!(double.TryParse(userInputReference, out refVal)))
			{
				return false;
			}

			// Both bounds are inclusive, and NaN fails both comparisons, so it is rejected. With
			// no assigned drive, min and max are both 0, so only 0 passes.
			if (!(ActiveDriveReferenceMin <= refVal) || !(refVal <= ActiveDriveReferenceMax))
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateStepConfigSettings()
		{
			// Only raises the change notification; it neither reads nor writes the drive.
			RaiseStepConfigurationChanged();
		}

		#region Program Internal Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static double GetRefOrg(DriveStepConfiguration configuration, string reference)
		{
			if (configuration == null) return 0d;
			DriveStepCommandType ctype = configuration.CommandType;
			if (ctype == DriveStepCommandType.None)
			{
				if (!string.IsNullOrEmpty(reference))
				{
					double num = 0d;
					if (Core.Lib.Utils.StringUtils.TryParseDouble(reference, ref num)) return num;
				}
				return 0d;
			}
			if (ctype == DriveStepCommandType.Speed
				|| ctype == DriveStepCommandType.Torque)
			{
				return configuration.TargetReferenceValue;
			}
			return 0d;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal Core.Lib.Interface.IDriveParameter GetDriveParameter()
		{
			if (StepConfiguration == null) return null;
			DriveStepCommandType ctype = StepConfiguration.CommandType;
			string addr;
			if (ctype == Core.UserControls.Dialogs.DriveStepCommandType.Speed)
			{
				addr = StepConfiguration.SpeedCommand;
			}
			else if (ctype == Core.UserControls.Dialogs.DriveStepCommandType.Torque)
			{
				addr = StepConfiguration.TorqueCommand;
			}
			else
			{
				return null;
			}

			if (string.IsNullOrEmpty(addr)) return null;

			Core.Lib.Interface.IDriveParameter param;
			try
			{
				if (addr.Equals("EIcmEnable", StringComparison.OrdinalIgnoreCase))
				{
					string[] refArr = addr.Split('.');
					if(refArr.Length >= 3)
					{
						int start = StringUtils.TryParseDecimal(refArr[1]);
						int size = StringUtils.TryParseDecimal(refArr[2]);
						param = (Core.Lib.Interface.IDriveParameter)_driveService.GetProcessDataValue(_activeDrive.Id, start, size);
					}
					else
					{
						param = null;
					}
				}
				else 
				{
					param = null;
				}
			}
			catch
			{
				param = null;
			}

			return param;
		}

		#endregion Program Internal Methods

		#region Initialize Event Handler

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					if (loc != null)
					{
						loc.LanguageChanging -= this.Loc_LanguageChanging;
						loc = null;
					}

					if (_driveService != null)
					{
						_driveService.OnSerialPortConnectionChanged -= this.DriveService_OnSerialPortConnectionChanged;
						_driveService = null;
					}
					_dispatcher = null;
					// Releases base-class resources only after the event handlers are detached, so
					// no handler runs against released state.
					ReleaseResources();
				}
				_disposed = true;
			}
		}

		#endregion Initialize Event Handler
	}
}
