/*
 * Exposes the view model's bindable state, mostly as backing fields whose setters return early
 * when the value is unchanged and otherwise store it and raise PropertyChanged under the
 * property's own name. Strings compare ordinally, and lists, collections and commands compare by
 * reference. Some properties keep no field: the two view-switch flags both read and write
 * ViewTypeSelector, and Channel, Node and SerializedState read _currentUiDrive on every get. The
 * Filter and Tiles setters also rerun SetFilters, and Tiles refreshes its subscription before
 * notifying. Command setters are private, so only this class can swap a bound command.
 */
using ActiproSoftware.Wizard.Wpf;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Modules.StatusWindow;
using Core.UserControls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using SafetySetting2.Interfaces;
using SafetySetting2.Managers;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.LedIndicator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows;
using System.Windows.Threading;

namespace SafetySetting2.ViewModel
{
    internal partial class MainViewModel : ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
    {
        #region properties
        /// <summary>
        /// Tooltip text for the change-password action, following the same compare, store and
        /// notify pattern as the other tooltip properties below.
        /// </summary>
        public string ChangePasswordTooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _changePasswordTooltip;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The comparison is ordinal and case-sensitive, so "Save" and "save" count as
                // different and raise the event. Two nulls count as equal and raise nothing, but
                // null against "" raises.
                if (string.Equals(_changePasswordTooltip, value, StringComparison.Ordinal))
                    return;

                _changePasswordTooltip = value;

                RaisePropertyChanged(nameof(ChangePasswordTooltip));
            }
        }

        /// <summary>
        /// Channel and Node are the drive's channel and drive node; both read
        /// _currentUiDrive on every access.
        /// </summary>
        public int Channel
        {
            // Nothing is cached, so every read dereferences _currentUiDrive again and throws
            // NullReferenceException while that field is null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _currentUiDrive.Channel;
        }

        public Guid CurrentActiveWindowId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _fsoGuid;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Guid equality compares values, so assigning an equal Guid from any source raises
                // no PropertyChanged.
                if (_fsoGuid == value)
                    return;

                _fsoGuid = value;

                RaisePropertyChanged(nameof(CurrentActiveWindowId));
            }
        }

        /// <summary>
        /// Read-only with no notification, so bindings see only the instance held in
        /// _driveParameterSource when they first read it.
        /// </summary>
        public Core.Lib.Interface.IDriveParameterSource DriveParameterSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _driveParameterSource; }
        }
        public TileFilterTypes Filter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _filter;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The enum compares by value, so reselecting the current filter skips both
                // SetFilters and SelectedFilter.
                if (_filter == value)
                    return;

                _filter = value;
                // SetFilters runs after _filter holds the new value, so it works from the new
                // selection rather than the old one.
                SetFilters();

                RaisePropertyChanged(nameof(Filter));
                // SelectedFilter runs only after PropertyChanged for Filter has fired, so anything
                // bound to Filter is already notified when it executes.
                SelectedFilter();
            }
        }

        /// <summary>
        /// Returns the same collection instance each time and has no setter. Changes reach the view
        /// through the collection's own change events, not through PropertyChanged for this
        /// property.
        /// </summary>
        public ObservableCollection<FilterViewModel> Filters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _filterCategories;
        }


        public IGridViewEditionHandler GridViewEditionHandler
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _gridViewEditionHandler;
        }

        public IoDisplayStatusViewModel IoDisplayStatusViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _ioDisplayStatusViewModel;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Reference comparison: assigning the same view model instance again raises
                // nothing.
                if (_ioDisplayStatusViewModel == value)
                    return;

                _ioDisplayStatusViewModel = value;

                RaisePropertyChanged(nameof(IoDisplayStatusViewModel));
            }
        }

        public bool IsGridViewSwitchChecked
        {
            // Computed with no backing field, and only the value 1 means grid view. For example,
            // ViewTypeSelector 0 or 2 makes this false.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => ViewTypeSelector == 1;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The check compares against the computed state. With ViewTypeSelector at 2,
                // setting false finds false == false, returns early and leaves the selector at 2.
                if (IsGridViewSwitchChecked == value)
                    return;

                // True writes 1 and false writes 0, so after any change the selector holds only 0
                // or 1.
                ViewTypeSelector = value ? 1 : 0;
                RaisePropertyChanged(nameof(IsGridViewSwitchChecked));
            }
        }

        public bool IsGridViewSwitchEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _isGridViewSwitchEnabled;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_isGridViewSwitchEnabled == value)
                    return;

                _isGridViewSwitchEnabled = value;

                RaisePropertyChanged(nameof(IsGridViewSwitchEnabled));
            }
        }

        public bool IsTilesViewSwitchChecked
        {
            // The complement of the grid flag: any selector value other than 1, such as 0 or 2,
            // reads as tiles checked.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => ViewTypeSelector != 1;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (IsTilesViewSwitchChecked == value)
                    return;

                // Setting true writes 0 and setting false writes 1. If the selector is 2, setting
                // true returns early because the flag is already true, and the selector stays at
                // 2.
                ViewTypeSelector = value ? 0 : 1;
                RaisePropertyChanged(nameof(IsTilesViewSwitchChecked));
            }
        }

        public bool IsTilesViewSwitchEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _isTilesViewSwitchEnabled;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_isTilesViewSwitchEnabled == value)
                    return;

                _isTilesViewSwitchEnabled = value;

                RaisePropertyChanged(nameof(IsTilesViewSwitchEnabled));
            }
        }
        /// <summary>
        /// The private setter keeps the command under this class's control, and the notification
        /// makes bound controls pick up a replacement command.
        /// </summary>
        public DelegateCommand<object> LoadSettingsCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _loadSettingsCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_loadSettingsCommand == value)
                    return;

                _loadSettingsCommand = value;

                RaisePropertyChanged(nameof(LoadSettingsCommand));
            }
        }

        public string LoadSettingsTooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _loadSettingsTooltip;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_loadSettingsTooltip, value, StringComparison.Ordinal))
                    return;

                _loadSettingsTooltip = value;

                RaisePropertyChanged(nameof(LoadSettingsTooltip));
            }
        }

        public int Node
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _currentUiDrive.DriveNode;
        }
        /// <summary>
        /// Expression-bodied and read-only; it never raises PropertyChanged.
        /// </summary>
        public ParameterPropertiesReader ParameterPropertiesReader { [MethodImpl(MethodImplOptions.NoInlining)] get => _parameterPropertiesReader; }

        public List<SafetyParameter> Parameters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _parameters;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Reference equality: if the existing list is changed in place and assigned back,
                // nothing is raised. A bound view only hears about the change when a different
                // list instance is assigned.
                if (_parameters == value)
                    return;

                _parameters = value;

                RaisePropertyChanged(nameof(Parameters));
            }
        }

        public bool ParametersInReadOnlyMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _parametersInReadOnlyMode;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_parametersInReadOnlyMode == value)
                    return;

                _parametersInReadOnlyMode = value;

                RaisePropertyChanged(nameof(ParametersInReadOnlyMode));
            }
        }

        public DelegateCommand<object> PrintReportCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _printReportCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_printReportCommand == value)
                    return;

                _printReportCommand = value;

                RaisePropertyChanged(nameof(PrintReportCommand));
            }
        }

        public string PrintTooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _printReportTooltip;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_printReportTooltip, value, StringComparison.Ordinal))
                    return;

                _printReportTooltip = value;

                RaisePropertyChanged(nameof(PrintTooltip));
            }
        }
        public DelegateCommand<object> ReadSettingsFromDriveCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _readSettingsFromDriveCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_readSettingsFromDriveCommand == value)
                    return;

                _readSettingsFromDriveCommand = value;

                RaisePropertyChanged(nameof(ReadSettingsFromDriveCommand));
            }
        }

        public string ReadSettingsTooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _readSettingsTooltip;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_readSettingsTooltip, value, StringComparison.Ordinal))
                    return;

                _readSettingsTooltip = value;

                RaisePropertyChanged(nameof(ReadSettingsTooltip));
            }
        }

        public DelegateCommand<object> RebootFsoCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _rebootFsoCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_rebootFsoCommand == value)
                    return;

                _rebootFsoCommand = value;

                RaisePropertyChanged(nameof(RebootFsoCommand));
            }
        }

        public string RebootTooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _rebootFsoTooltip;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_rebootFsoTooltip, value, StringComparison.Ordinal))
                    return;

                _rebootFsoTooltip = value;

                RaisePropertyChanged(nameof(RebootTooltip));
            }
        }

        public DateTime SafetyFileDateTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _safetyConfigurationCreated;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so the same ticks
                // stamped as Local or Utc count as unchanged.
                if (_safetyConfigurationCreated == value)
                    return;

                _safetyConfigurationCreated = value;

                RaisePropertyChanged(nameof(SafetyFileDateTime));
            }
        }

        public int SafetyFileVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _safetyFileVersion;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // For example, assigning 3 while the field already holds 3 raises nothing, and
                // assigning 4 raises once.
                if (_safetyFileVersion == value)
                    return;

                _safetyFileVersion = value;

                RaisePropertyChanged(nameof(SafetyFileVersion));
            }
        }
        public SafetyFunctionsManager SafetyFunctionsManager { [MethodImpl(MethodImplOptions.NoInlining)] get => _safetyFunctionsManager; }

        public List<SafetyFunctionGrpIndex> SafetyOrder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _safetyFunctionGroupIndices;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Like Parameters, this compares list references, so changing the current list in
                // place does not notify.
                if (_safetyFunctionGroupIndices == value)
                    return;

                _safetyFunctionGroupIndices = value;

                RaisePropertyChanged(nameof(SafetyOrder));
            }
        }
        public DelegateCommand<object> SaveSettingsCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _saveSettingsCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_saveSettingsCommand == value)
                    return;

                _saveSettingsCommand = value;

                RaisePropertyChanged(nameof(SaveSettingsCommand));
            }
        }

        public string SaveSettingsTooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _saveSettingsTooltip;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (string.Equals(_saveSettingsTooltip, value, StringComparison.Ordinal))
                    return;

                _saveSettingsTooltip = value;
                RaisePropertyChanged(nameof(SaveSettingsTooltip));
            }
        }

        /// <summary>
        /// Built fresh on every read from the current Channel and Node, so it reflects whatever
        /// drive _currentUiDrive points at right now. It throws whenever those properties throw.
        /// </summary>
        public string SerializedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The DTO carries only the channel and drive node. No other state of this view
                // model is included in the serialized text.
                var statusDriveInfo = new StatusDriveDTO();
                statusDriveInfo.Channel = Channel;
                statusDriveInfo.DriveNode = Node;
                return Core.Lib.Utils.ClassSerializer.Serialize(statusDriveInfo);
            }
        }

        public IServer Server { [MethodImpl(MethodImplOptions.NoInlining)] get => _server; }

        public ObservableCollection<TileViewModel> Tiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => tiles;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Reference check: assigning the instance already held skips SetFilters, the
                // subscription step and the notification altogether.
                if (tiles == value)
                    return;

                // SetFilters runs once the backing field holds the incoming collection, so the
                // new tiles are filtered.
                tiles = value;
                SetFilters();

                // The subscription works on the collection just stored, before PropertyChanged fires, so
                // bound views receive a collection that is already subscribed.
                UpdateTilesSubscription(tiles, true);
                RaisePropertyChanged(nameof(Tiles));
            }
        }
        #endregion
    }
}
