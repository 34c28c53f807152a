/*
 * Keeps the safety-settings view model's UI state in step with the attached drive and its
 * parameter list. Each command-enable flag, and IsUiBlockingOperationOngoing, acts only when its
 * value really changes: it raises PropertyChanged and makes the bound commands re-query
 * CanExecute. AttachToDrive moves event subscriptions from the old drive and parameter source to
 * the ones found for the new channel and node. It then passes them on to the IO status view model,
 * the window title and the printer. Reading the safety view fills Parameters and
 * VisibleParameters, feeds the LED display through SyncParameters and refreshes each tile under a
 * re-entrancy guard.
 */
using ActiproSoftware.Windows.Controls.Wizard;
using Core.Lib;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Resources;
using Core.Lib.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using SafetySetting2.Interfaces;
using SafetySetting2.Managers;
using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.LedIndicator;
using SafetySetting2.ViewModel.Printing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace SafetySetting2.ViewModel
{
	internal partial class MainViewModel : ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
	{
		/// <summary>
		/// A new value raises change notification and makes ApplySettingsToDriveCommand re-query
		/// CanExecute. Assigning the value it already has does nothing, so repeated assignments
		/// cause no UI refresh.
		/// </summary>
		private bool IsApplySettingsToDriveCommandEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isApplySettingsToDriveCommandEnabled;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value != _isApplySettingsToDriveCommandEnabled)
				{
					_isApplySettingsToDriveCommandEnabled = value;
					RaisePropertyChanged("IsApplySettingsToDriveCommandEnabled");
					ApplySettingsToDriveCommand?.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// Same pattern as the flag above, tied to ReadSettingsFromDriveCommand; the next three
		/// flags pair with PrintReportCommand, RebootFsoCommand and ChangePasswordCommand.
		/// </summary>
		private bool IsReadSettingsFromDriveCommandEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isReadSettingsFromDriveCommandEnabled;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value != _isReadSettingsFromDriveCommandEnabled)
				{
					_isReadSettingsFromDriveCommandEnabled = value;
					RaisePropertyChanged("IsReadSettingsFromDriveCommandEnabled");
					ReadSettingsFromDriveCommand?.RaiseCanExecuteChanged();
				}
			}
		}

		private bool IsPrintReportCommandEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isPrintReportCommandEnabled;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value != _isPrintReportCommandEnabled)
				{
					_isPrintReportCommandEnabled = value;
					RaisePropertyChanged("IsPrintReportCommandEnabled");
					PrintReportCommand?.RaiseCanExecuteChanged();
				}
			}
		}

		private bool IsRebootFsoCommandEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isRebootFsoCommandEnabled;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value != _isRebootFsoCommandEnabled)
				{
					_isRebootFsoCommandEnabled = value;
					RaisePropertyChanged("IsRebootFsoCommandEnabled");
					RebootFsoCommand?.RaiseCanExecuteChanged();
				}
			}
		}

		private bool IsChangePasswordCommandEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isChangePasswordCommandEnabled;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value != _isChangePasswordCommandEnabled)
				{
					_isChangePasswordCommandEnabled = value;
					RaisePropertyChanged("IsChangePasswordCommandEnabled");
					ChangePasswordCommand?.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// Backed by _safetySettingsAuthor; strings compare by value, so assigning an equal string
		/// raises no notification.
		/// </summary>
		public string User
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _safetySettingsAuthor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (!(_safetySettingsAuthor == value))
				{
					_safetySettingsAuthor = value;
					RaisePropertyChanged("User");
				}
			}
		}

		public IView View
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _view;
			}
		}

		/// <summary>
		/// A change also notifies IsTileViewSelected and IsGridViewSelected, so bindings to those
		/// two names re-read them whenever the selector moves.
		/// </summary>
		public int ViewTypeSelector
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _viewTypeSelector;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_viewTypeSelector != value)
				{
					_viewTypeSelector = value;
					RaisePropertyChanged("ViewTypeSelector");
					RaisePropertyChanged("IsTileViewSelected");
					RaisePropertyChanged("IsGridViewSelected");
				}
			}
		}

		/// <summary>
		/// Compared by reference, so assigning the same collection instance raises nothing. Adds
		/// and removes inside the collection are reported by the ObservableCollection itself, not
		/// by this setter.
		/// </summary>
		public ObservableCollection<SafetyParameter> VisibleParameters
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _parametersView;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (!(_parametersView == value))
				{
					_parametersView = value;
					RaisePropertyChanged("VisibleParameters");
				}
			}
		}

		/// <summary>
		/// A change here makes all seven drive and file commands re-query CanExecute together, so
		/// each can re-check whether it may run while a blocking operation starts or ends.
		/// </summary>
		internal bool IsUiBlockingOperationOngoing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isUiBlockingOperationOngoing;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value != _isUiBlockingOperationOngoing)
				{
					_isUiBlockingOperationOngoing = value;
					RaisePropertyChanged("IsUiBlockingOperationOngoing");
					ReadSettingsFromDriveCommand?.RaiseCanExecuteChanged();
					ApplySettingsToDriveCommand?.RaiseCanExecuteChanged();
					PrintReportCommand?.RaiseCanExecuteChanged();
					ChangePasswordCommand?.RaiseCanExecuteChanged();
					RebootFsoCommand?.RaiseCanExecuteChanged();
					LoadSettingsCommand?.RaiseCanExecuteChanged();
					SaveSettingsCommand?.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// Returns at once after disposal. Unsubscribing before _currentUiDrive is replaced stops
		/// the previous drive from still calling UiDrive_DriveNotificationEvent. GetDrive may
		/// return null; then nothing is subscribed and null is what the IO status view model
		/// receives.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AttachToDrive(int channel, int drivenode)
		{
			if (_disposed)
			{
				return;
			}
			if (_currentUiDrive != null)
			{
				_currentUiDrive.DriveNotification -= UiDrive_DriveNotificationEvent;
			}
			_currentUiDrive = _driveService.GetDrive(channel, drivenode);
			if (_currentUiDrive != null)
			{
				_currentUiDrive.DriveNotification += UiDrive_DriveNotificationEvent;
			}
			UpdateDriveAccessibility();
			NotifyCommandsCanExecuteChanged();
			// The parameter source gets the same swap: drop the old handlers, look up the new
			// source, and subscribe only when it is not null.
			if (_driveParameterSource != null)
			{
				// The cast requires every parameter source here to also implement
				// IAuthenticatedDriveParameterSource; otherwise it throws InvalidCastException.
				_driveParameterSource.ConnectionChanged -= UiDrive_ConnectionChangedEvent;
				((IAuthenticatedDriveParameterSource)_driveParameterSource).UserAuthenticationStateChanged -= UiDrive_UserAuthenticationStateChanged;
			}
			_driveParameterSource = _server.GetParameterSource(channel, drivenode);
			if (_driveParameterSource != null)
			{
				_driveParameterSource.ConnectionChanged += UiDrive_ConnectionChangedEvent;
				((IAuthenticatedDriveParameterSource)_driveParameterSource).UserAuthenticationStateChanged += UiDrive_UserAuthenticationStateChanged;
			}
			IoDisplayStatusViewModel.AttachToDrive(_currentUiDrive);
			IoDisplayStatusViewModel.SetDriveParametersSource(_driveParameterSource);
			// The title and the View.Dispose delegate are set only when a view exists. The title
			// becomes null when no drive was found.
			if (_view != null)
			{
				_windowManager.SetTitle(_currentUiDrive?.Name, CurrentActiveWindowId, null);
				View.Dispose = () => this;
			}
			// The printer is attached by channel and node rather than by drive object, so it is
			// updated even when GetDrive returned null.
			_safetyPrinter.AttachToDrive(channel, drivenode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(disposing: true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ExecuteSanityCheck(bool execute)
		{
			_checker.Execute(execute);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ExportToFile()
		{
			return _safetySettingManager.ExportToFile(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SanityChecker GetSanityChecker()
		{
			return _checker;
		}

		/// <summary>
		/// _isRefreshingTiles blocks re-entry: if a tile refresh leads back here, the nested call
		/// returns before SyncParameters instead of recursing. The finally clears the flag even
		/// when a refresh throws, so later changes are not ignored. ToList iterates a copy of
		/// tiles.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandleGridViewParametersChanged(object sender)
		{
			if (_isRefreshingTiles)
			{
				return;
			}
			SyncParameters();
			try
			{
				_isRefreshingTiles = true;
				if (tiles != null)
				{
					tiles.ToList().ForEach(delegate(TileViewModel t)
					{
						t.RefreshTitlesView();
					});
				}
			}
			finally
			{
				_isRefreshingTiles = false;
			}
		}

		/// <summary>
		/// A null stream becomes a null buffer. Otherwise ToArray copies the stream's whole
		/// contents regardless of its current Position.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ImportSanityCheck(MemoryStream stream)
		{
			return _checker.LoadFromBuffer((stream != null) ? stream.ToArray() : null);
		}

		/// <summary>
		/// True as soon as one enabled tile implements ISlsTileViewmodel; false when tiles is null,
		/// empty, or holds no such enabled tile.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsSlsXGeneralSettingEnabled()
		{
			if (tiles != null)
			{
				foreach (TileViewModel tile in tiles)
				{
					if (tile is ISlsTileViewmodel && tile.Enabled)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The progress dialog opens before any check, and the finally closes it and refreshes
		/// command states on every exit, including the early returns. Example: with 3 parameters
		/// already visible, nothing is read and the dialog simply opens and closes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReadSafetyView()
		{
			try
			{
				_progressWindow.CreateDialog(_localizationProvider.GetTranslation("SafetySetting.MessageBox.ReadingParametersFromFso"), Visibility.Hidden, Visibility.Visible, false);
				_progressWindow.ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.None;
				_progressWindow.Show();
				if (VisibleParameters.Count > 0)
				{
					return;
				}
				var (success, list) = _safetyConfigurationReader.ReadSafetyView(Channel, Node);
				if (!success)
				{
					return;
				}
				if (Parameters.Count > 0)
				{
					// Clear empties the previous list instance itself, so any other holder of that
					// instance sees it empty.
					Parameters.Clear();
				}
				Parameters = list;
				// Items are added one at a time, raising one collection change each. Unlike
				// UpdateVisibleParameters, no IsHidden filter is applied here.
				foreach (SafetyParameter item in list)
				{
					VisibleParameters.Add(item);
				}
				ParametersInReadOnlyMode = true;
				HandleGridViewParametersChanged(this);
			}
			finally
			{
				_progressWindow.Close();
				NotifyCommandsCanExecuteChanged();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ReadSettingsFromDriveWithoutLogging(object owner)
		{
			// Updates the LED from the current Parameters, then blocks the calling thread on
			// Result until the Task.Run read finishes. A failure inside the read surfaces as
			// AggregateException. Unlike ReadSafetyView, it shows no dialog and leaves
			// VisibleParameters untouched.
			SyncParameters();
			return ReadSettingsFromDriveAsync(owner).Result;
		}

		// Reads the drive's safety view; on success its list becomes Parameters.
		private System.Threading.Tasks.Task<bool> ReadSettingsFromDriveAsync(object owner) => System.Threading.Tasks.Task.Run(() =>
		{
			var (success, list) = _safetyConfigurationReader.ReadSafetyView(Channel, Node);
			if (success) Parameters = list;
			return success;
		});

		// Brings the safety LED in line with the parameters.
		private void SyncParameters() => UpdateSafetyLed(Parameters);

		// Under a single filter its entry is the selected one (under All, SetFilters selected every entry).
		private void SelectedFilter()
		{
			// Example: with Filter set to one category, that entry's IsSelected becomes true and
			// every other entry's becomes false.
			if (Filter != TileFilterTypes.All) _filterCategories.ToList().ForEach(f => f.IsSelected = f.Filter == Filter);
		}

		// The parameters not hidden are the visible ones.
		private void UpdateVisibleParameters()
		{
			// The collection is cleared and refilled rather than replaced, so bindings to the same
			// VisibleParameters instance keep working.
			VisibleParameters.Clear();
			Parameters.Where(p => !p.IsHidden).ToList().ForEach(VisibleParameters.Add);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SelectVisibleParameters()
		{
			// Invoked through _dispatcherProxy so that UpdateVisibleParameters runs wherever that object
			// dispatches it.
			_dispatcherProxy.Invoke(new Action(UpdateVisibleParameters));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateSafetyLed(List<SafetyParameter> parameters)
		{
			// SyncParameters routes the current Parameters through here, so both callers update
			// the same IoDisplayStatusViewModel.
			IoDisplayStatusViewModel.UpdateBySafetyParameters(parameters);
		}
	}
}
