/*
 * Backs the drive control toolbar by exposing values of the active drive (reference, limits, unit,
 * direction, speed), each falling back to an empty string, zero or false when no connected drive
 * exists. It holds the command properties that the Bind methods attach to the view's buttons.
 * Active-drive changes and control-state changes are queued through the dispatcher before the view
 * state and CanExecute flags are refreshed. Step settings are read from and written to drive
 * parameters found at dot-separated addresses through the active drive's parameter source.
 * Disposal detaches the language and drive-service handlers and then releases the active-drive
 * subscription.
 */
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
		/// <summary>
		/// The status visibility flags all start collapsed, so no indicator is visible before they
		/// are first assigned.
		/// </summary>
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
		private IDriveControlManager _driveControlManager;
		private IDriveService _driveService;
		private UserControl _fgDriveStatus_status;
		private UserControl _fgDriveStatus_status_DriveNotConnected;
		private UserControl _fgDriveStatus_status_faulted;
		private UserControl _fgDriveStatus_status_warning;
		/// <summary>
		/// Set to null in Dispose once its LanguageChanging handler has been removed.
		/// </summary>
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
		/// <summary>
		/// Created empty in the constructor; ApplyStepConfigSettings and GetDriveParameter read its
		/// selected step and parameter addresses.
		/// </summary>
		private DriveStepConfiguration _stepConfiguration;
		private DelegateCommand<object> _stopCommand;

		/// <summary>
		/// Stores the services and creates the step configuration before the event subscriptions,
		/// so a handler that fires early finds these fields set. The last call is
		/// UpdateActiveDrive(true), the same argument DriveStateChanged passes, while active-drive
		/// change events pass false.
		/// </summary>
		public DriveControlToolbarViewModel(DriveControlToolbarView view, IDriveService driveService, IDriveControlManager driveControlManager,
			IDriveAdapterContainer driveAdapterContainer, IIconContainer iconContainer, ILocalizationProvider localizationProvider,
			IDispatcherProxy dispatcher, ICustomLogger logger, IUsageAnalyticsCollector analyticsCollector) : base(view)
		{
			_driveService = driveService;
			_driveControlManager = driveControlManager;
			_driveAdapterContainer = driveAdapterContainer;
			_iconContainer = iconContainer;
			loc = localizationProvider;
			_dispatcher = dispatcher;
			_logger = logger;
			_analyticsCollector = analyticsCollector;
			StepConfiguration = new DriveStepConfiguration();
			InitializeCommands();
			SaveButtonStates();
			loc.LanguageChanging += OnLanguageChanged;
			_driveService.ActiveDriveChanged += DriveService_ActiveDriveChanged;
			// The CanExecute refresh is queued through the dispatcher rather than run on the
			// thread that raised the event.
			_driveControlManager.ControlStateChangedEvent += (s, e) => _dispatcher.BeginInvoke(new Action(RaiseCanexecuteChanged));
			DispatchSafeBindCommand();
			UpdateActiveDrive(true);
		}

		#region Properties

		public string ActiveDriveActiveReference
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_activeDrive == null || !_activeDrive.IsConnected) return string.Empty;
				return _activeDrive.ActiveReference;
			}
		}

		public double ActiveDriveReferenceMax
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// With no connected drive both limits are 0, so IsValidActiveReferenceValue then
				// accepts only an input that parses to 0.
				if ((_activeDrive == null || !(_activeDrive.IsConnected))) return 0; 
				return _activeDrive.ReferenceMaxValue;
			}
		}

		public double ActiveDriveReferenceMin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if ((_activeDrive == null || !(_activeDrive.IsConnected))) return 0; 
				return _activeDrive.ReferenceMinValue;
			}
		}

		public string ActiveDriveReferenceUnit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_activeDrive == null || !(_activeDrive.IsConnected)) return string.Empty;
				return _activeDrive.ReferenceUnit;
			}
		}

		public bool ActiveDriveRunningDirection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_activeDrive == null || !(_activeDrive.IsConnected)) return false;
				return _activeDrive.Direction;
			}
		}

		public string ActiveDriveSpeedActual
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_activeDrive != null && _activeDrive.IsConnected)
				{
					return _activeDrive.SpeedActual;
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
				return (_activeDrive != null 
					&& _activeDrive.IsConnected
					&& _activeDrive.SupportsMinMaxValues);
			}
		}

		public DelegateCommand<object> CoastStopCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _coastStopCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _coastStopCommand = value; }
		}

		public IDriveControlManager DriveControlManager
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
				// When the drive refuses local control requests, local control is shown as off
				// regardless of what the manager says.
				if (_activeDrive != null && _activeDrive.IsLocalRequestDisabled) return false;
				// DriveControlManager must be assigned before this getter is read when there is no
				// drive or the drive accepts local control requests.
				return DriveControlManager.EnableLocalControl;
			}
			// The setter discards its value, so a binding that writes IsLocalControl changes
			// nothing; the shown state comes only from the getter.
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

		/// <summary>
		/// Asks the service for its current active drive instead of using _activeDrive, and is true
		/// only when both the service and that drive are non-null and the drive is connected.
		/// </summary>
		private bool IsConnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _driveService?.GetActiveDrive()?.IsConnected == true; }
		}

		#endregion

		/// <summary>
		/// Runs in two parts. If a torque-step enable flag has a value, it is either cleared when
		/// there is no enable address or written to the parameter at that address. Then the current
		/// value of the selected speed or torque step parameter is stored as StepPrevParamterValue,
		/// which GetRefOrg later returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyStepConfigSettings()
		{
			if (StepConfiguration.TorqueStepEnable.HasValue)
			{
				if (string.IsNullOrEmpty(StepConfiguration.TorqueStepEnablePar))
				{
					StepConfiguration.TorqueStepEnable = null;
				}
				else
				{
					// An address such as "P.12.3" splits into group 12 and index 3; the first part
					// is ignored, and an address with fewer than three parts writes nothing.
					string[] enableArr = StepConfiguration.TorqueStepEnablePar.Split('.');
					if (enableArr.Length >= 3)
					{
						int enableBitOffset = StringUtils.ParseInteger(enableArr[1]);
						int enableBitLength = StringUtils.ParseInteger(enableArr[2]);
						bool enable = StepConfiguration.TorqueStepEnable.Value;
						GetParameterModelData(enableBitOffset, enableBitLength).Parameter.Value = enable;
					}
				}
			}

			if (StepConfiguration.SelectedStep == DriveStepCommandType.Unknown)
			{
				// An Unknown step has no parameter to read, so the previous value is reset to 0
				// and the address lookup is skipped.
				StepConfiguration.StepPrevParamterValue = 0d;
				return;
			}

			string address = string.Empty;
			if (StepConfiguration.SelectedStep == Core.UserControls.Dialogs.DriveStepCommandType.Speed)
			{
				address = StepConfiguration.SpeedErrorStepPar;
			}
			else if (StepConfiguration.SelectedStep == Core.UserControls.Dialogs.DriveStepCommandType.Torque)
			{
				address = StepConfiguration.TorqueStepPar;
			}

			// An empty address, or one with fewer than three parts, returns early and leaves
			// StepPrevParamterValue as it was.
			if (string.IsNullOrEmpty(address)) return;

			string[] refArr = address.Split('.');
			if (refArr.Length < 3) return;

			int start = StringUtils.ParseInteger(refArr[1]);
			int size = StringUtils.ParseInteger(refArr[2]);
			object newVal = GetParameterModelData(start, size).ValueAsObject;

			try
			{
				StepConfiguration.StepPrevParamterValue = Convert.ToDouble(newVal);
			}
			catch
			{
				StepConfiguration.StepPrevParamterValue = 0d;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Parses the text with double.TryParse and checks it against the inclusive range of the
		/// active drive's limits. With min 0 and max 50, "50" passes, while "50.1" and "abc" fail.
		/// The negated comparisons also reject "NaN", because every comparison with NaN is false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsValidActiveReferenceValue(string userInputReference)
		{
			double refVal;
			if (!(double.TryParse(userInputReference, out refVal)))
			{
				return false;
			}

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
			// The StepConfiguration setter raises no notification, so this call lets bindings
			// reread the object after its members have been changed in place.
			OnPropertyChanged("StepConfiguration");
		}

		#region Program Internal Methods

		/// <summary>
		/// Gives the starting reference of a step. For an Unknown step it is the reference text
		/// parsed by StringUtils.TryParseDouble, for example "12.5" giving 12.5, or 0 when the text
		/// is empty or the parse fails. For Speed and Torque it is the value stored by
		/// ApplyStepConfigSettings, and for any other type or a null configuration it is 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static double GetRefOrg(DriveStepConfiguration configuration, string reference)
		{
			if (configuration == null) return 0d;
			DriveStepCommandType ctype = configuration.SelectedStep;
			if (ctype == DriveStepCommandType.Unknown)
			{
				if (!string.IsNullOrEmpty(reference))
				{
					double num = 0d;
					if (Core.Lib.Utils.StringUtils.TryParseDouble(reference, out num)) return num;
				}
				return 0d;
			}
			if (ctype == DriveStepCommandType.Speed
				|| ctype == DriveStepCommandType.Torque)
			{
				return configuration.StepPrevParamterValue;
			}
			return 0d;
		}

		/// <summary>
		/// Finds the drive parameter behind the selected speed or torque step address. It returns
		/// null for a missing configuration, any other step type, an empty address, the literal
		/// address "EIcmEnable" in any letter case, an address with fewer than three parts, or any
		/// exception during parsing or lookup.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal Core.Lib.Interface.IDriveParameter GetDriveParameter()
		{
			if (StepConfiguration == null) return null;
			DriveStepCommandType ctype = StepConfiguration.SelectedStep;
			string addr;
			if (ctype == Core.UserControls.Dialogs.DriveStepCommandType.Speed)
			{
				addr = StepConfiguration.SpeedErrorStepPar;
			}
			else if (ctype == Core.UserControls.Dialogs.DriveStepCommandType.Torque)
			{
				addr = StepConfiguration.TorqueStepPar;
			}
			else
			{
				return null;
			}

			if (string.IsNullOrEmpty(addr)) return null;

			Core.Lib.Interface.IDriveParameter param;
			try
			{
				if (!addr.Equals("EIcmEnable", StringComparison.OrdinalIgnoreCase))
				{
					string[] refArr = addr.Split('.');
					if(refArr.Length >= 3)
					{
						int start = StringUtils.ParseInteger(refArr[1]);
						int size = StringUtils.ParseInteger(refArr[2]);
						// The null-conditional yields null when the lookup finds no parameter
						// model, for example when there is no active drive.
						param = GetParameterModelData(start, size)?.Parameter;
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
			// _disposed makes repeated calls do nothing; with disposing false, only the flag is
			// set.
			if (!_disposed)
			{
				if (disposing)
				{
					if (loc != null)
					{
						loc.LanguageChanging -= this.OnLanguageChanged;
						loc = null;
					}

					if (_driveService != null)
					{
						_driveService.ActiveDriveChanged -= this.DriveService_ActiveDriveChanged;
						_driveService = null;
					}
					_dispatcher = null;
					// Detaches from the active drive only after the service handlers are detached, so
					// no handler runs against released state.
					UnsubscribeFromDriveEvents();
				}
				_disposed = true;
			}
		}

		private void DriveService_ActiveDriveChanged(object sender, EventArgs e)
		{
			// Passes false to UpdateActiveDrive, unlike the constructor and DriveStateChanged,
			// which pass true.
			_dispatcher.BeginInvoke(new Action(() => UpdateActiveDrive(false)));
		}

		private void DriveStateChanged()
		{
			// All three steps run together in one dispatcher callback, so CanExecute is
			// reevaluated only after the drive state and reference have been updated.
			_dispatcher.BeginInvoke(new Action(() =>
			{
				UpdateActiveDrive(true);
				UpdateActiveReference();
				RaiseCanexecuteChanged();
			}));
		}

		/// <summary>
		/// Raises CanExecuteChanged for all eight toolbar commands so every button re-queries its
		/// enabled state.
		/// </summary>
		private void RaiseCanexecuteChanged()
		{
			RaiseStartCommandCanExecuteChanged();
			RaiseStopCommandCanExecuteChanged();
			RaiseSetLocalCommandCanExecuteChanged();
			RaiseResetFaultCommandCanExecuteChanged();
			RaiseSetReferenceCommandCanExecuteChanged();
			RaiseCoastStopCommandCanExecuteChanged();
			RaiseStepCommandCanExecuteChanged();
			RaiseStepConfigCommandCanExecuteChanged();
		}

		/// <summary>
		/// The command argument is ignored; the manager resets faults on the active drives.
		/// </summary>
		private void ResetExecute(object a) => _driveControlManager.ResetActiveDrivesFaults();

		/// <summary>
		/// Each Bind method reads the command property at the moment it runs, so a command assigned
		/// afterwards reaches the button only when the method runs again.
		/// </summary>
		private void BindStartCommand() => View.StartButton.Command = StartCommand;
		private void BindStopCommand() => View.StopButton.Command = StopCommand;
		private void BindCoastStopCommand() => View.CoastStopButton.Command = CoastStopCommand;
		private void BindResetFaultCommand() => View.btnResetFault.Command = ResetFaultCommand;
		private void BindLocalControlCommand() => View.btnLocalControl.Command = SetLocalCommand;
		private void BindSetReferenceCommand() => View.btnSetReference.Command = SetReferenceCommand;
		private void BindStepCommand() => View.btnStep.Command = StepCommand;
		private void BindStepConfCommand() => View.btnStepConf.Command = StepConfigCommand;

		/// <summary>
		/// Parameter of the active drive at a "x.group.index" address of the drive configuration.
		/// </summary>
		private ParameterViewModel GetParameterModelData(int group, int index)
		{
			// Returns null when there is no active drive, drive instance or parameter source; a
			// non-null instance that is not an IDeviceDrive makes the explicit cast throw.
			return ((IDeviceDrive)_activeDrive?.GetDriveInstance())?.GetParameterSource()?.GetParameterViewModel(group, index);
		}

		/// <summary>
		/// Texts of the view's context menu items, in the order given.
		/// </summary>
		private void UpdateMenuItems(string[] items)
		{
			if (View?.ContextMenu == null) return;
			// Pairs key i with context-menu item i and stops at the shorter of the two. Items that
			// are not MenuItem, such as separators, still use up an index: with keys a, b and c on
			// a menu of item, separator and item, b is never shown.
			for (int i = 0; i < items.Length && i < View.ContextMenu.Items.Count; i++)
			{
				if (View.ContextMenu.Items[i] is MenuItem item) item.Header = loc.GetTranslation(items[i]);
			}
		}

		#endregion Initialize Event Handler
	}
}
