/*
 * Handles teardown, parameter grouping and command enablement for the main safety-settings view
 * model. Dispose(bool) closes the progress window and unloads tiles, then detaches event handlers
 * from each collaborator before disposing or dropping it. SortParametersByGroup rebuilds
 * Parameters so that each group gets a header row, with group 200 first and members ordered by
 * Index. The Can* predicates gate commands on a closed CardView, the matching enable flag and, for
 * most, an accessible drive. Tile and filter subscriptions come in subscribe/unsubscribe pairs on
 * the same handler, so every subscription can be undone.
 */
using Core.Lib.Interface;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SafetySetting2.ViewModel
{
    internal partial class MainViewModel : ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
    {
        #region Methods

        /// <summary>
        /// Hands this view model to the serializer, which uses it together with the file path to
        /// update the parameter order.
        /// </summary>
        public void UpdateSafetyParametersOrder(string uffFilepath)
        {
            _serializer.UpdateSafetyParametersOrder(uffFilepath, this);
        }

        public void UpdateSafetySettingsTabTitle(bool loadFromFile, string filePath = null)
        {
            string toolTip = string.Empty;
            // The title update goes through the dispatcher proxy, so it runs on the dispatcher's
            // thread whichever thread calls this method.
            this._dispatcherProxy.Invoke(() => UpdateWindowTitle(loadFromFile, filePath));
        }

        /// <summary>
        /// Closing is refused while a UI-blocking operation is running.
        /// </summary>
        internal bool CanCloseView() => !_isUiBlockingOperationOngoing;

        /// <summary>
        /// Returns early when already disposed or when not called for explicit disposal. Handlers
        /// are detached from each source before its reference is cleared, so that source no longer
        /// holds this view model through its event.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (!disposing)
                return;

            _progressWindow.Close();
            UnloadTiles();
            // Filters are unsubscribed from ItemChecked before they are disposed; ToList works on
            // a copy, so the collection is cleared only after both passes.
            _filterCategories.ToList().ForEach(f => UpdateFilterSubscription(f, false));
            _filterCategories.ToList().ForEach(filter => filter.Dispose());
            _filterCategories.Clear();
            if (IoDisplayStatusViewModel != null)
            {
                IoDisplayStatusViewModel.Dispose();
                IoDisplayStatusViewModel = null;
            }

            if (_view != null)
            {
                // Clearing DataContext and CanClose cuts the view's bindings and its close
                // callback into this view model.
                _view.DataContext = null;
                ((IViewWithClosing)_view).CanClose = null;
                _view = null;
            }

            _sanityErrors.Clear();
            if (_localizationProvider != null)
            {
                _localizationProvider.LanguageChanging -= LocalizationProvider_LanguageChanged;
                _localizationProvider = null;
            }

            if (_driveParameterSource != null)
            {
                // The cast requires the source to also implement
                // IAuthenticatedDriveParameterSource; otherwise it throws InvalidCastException.
                _driveParameterSource.ConnectionChanged -= UiDrive_ConnectionChangedEvent;
                ((IAuthenticatedDriveParameterSource)_driveParameterSource).UserAuthenticationStateChanged -= UiDrive_UserAuthenticationStateChanged;
                _driveParameterSource = null;
            }

            if (_checker != null)
            {
                // The handler is removed before Dispose, so no sanity-error update reaches this
                // view model during teardown.
                _checker.UpdateUIRequestEvent -= OnSanityErrorsUpdated;
                _checker.Dispose();
                _checker = null;
            }

            if (_currentUiDrive != null)
            {
                _currentUiDrive.DriveNotification -= UiDrive_DriveNotificationEvent;
                _currentUiDrive = null;
            }

            _passwordProvider?.Dispose();
            _passwordProvider = null;
            if (_messageWindowProvider != null)
            {
                _messageWindowProvider.Dispose();
                _messageWindowProvider = null;
            }

            if (_welcomeWindowProvider != null)
            {
                _welcomeWindowProvider.Dispose();
                _welcomeWindowProvider = null;
            }

            if (_changePasswordWindowProvider != null)
            {
                _changePasswordWindowProvider.Dispose();
                _changePasswordWindowProvider = null;
            }

            if (_safetyFunctionsManager != null)
            {
                _safetyFunctionsManager.Dispose();
                _safetyFunctionsManager = null;
            }

            _driveService = null;
            _server = null;
            _driveService = null;
            // Setting the event to null drops every PropertyChanged subscriber at once.
            PropertyChanged = null;
            _parameterPropertiesReader = null;
        }

        /// <summary>
        /// Returns the member named by the string, else the member whose number the string parses
        /// to, else defaultValue. For an enum with Off = 0: "Off" takes the first branch, "0" the
        /// second, and "7" gives defaultValue. A null or non-string value throws inside the try and
        /// also yields defaultValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static T ParseEnum<T>(object value, T defaultValue)
        {
            try
            {
                if (System.Enum.IsDefined(typeof(T), value))
                {
                    return (T)System.Enum.Parse(typeof(T), (string)value);
                }
                if (int.TryParse((string)value, out var number) && System.Enum.IsDefined(typeof(T), number))
                {
                    return (T)System.Enum.ToObject(typeof(T), number);
                }
            }
            catch
            {
            }
            return defaultValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SortParametersByGroup()
        {
            var sanityChecker = _checker;
            // The checker's group-name map is emptied so the loop below can refill it; when there
            // is no checker, this step is skipped.
            Dictionary<int, string> dictionary = sanityChecker?.GroupsAndNames;
            if (dictionary != null)
            {
                _checker.GroupsAndNames.Clear();
            }

            // Sorting by Group makes the loop meet each group for the first time in ascending
            // group order.
            Parameters.Sort((SafetyParameter a, SafetyParameter b) => a.Group.CompareTo(b.Group));
            var groups = new List<int>();
            var groupName = string.Empty;
            SafetyParameter safetyParameter = null;
            for (int i = 0; i < Parameters.Count; i++)
            {
                safetyParameter = Parameters[i];
                if (groups.Contains(safetyParameter.Group))
                {
                    continue;
                }

                groups.Add(safetyParameter.Group);
                // The name is looked up by the target and group of the group's first member. Only
                // FSO groups are recorded in the checker's map.
                groupName = _parameterPropertiesReader.GetGroupName(safetyParameter.Target, safetyParameter.Group);
                if (safetyParameter.Target == SafetyParameterTarget.FSO)
                {
                    _checker.GroupsAndNames.Add(safetyParameter.Group, groupName);
                }

                // Insertion at i shifts the current parameter to i+1; the loop then reaches it
                // again and skips it because its group is already listed. Each new group therefore
                // gets exactly one header row placed in front of its first member. The header's Index
                // is the group number, so after the later Index sort it lands wherever that number
                // falls among its members' Indexes.
                Parameters.Insert(i, new SafetyParameter
                {
                    Index = safetyParameter.Group,
                    IsGroup = true,
                    Name = groupName,
                    Target = safetyParameter.Target,
                    ValueType = SafetyParameterType.UInt16
                });
            }

            // Group 200 is moved to the front. For example, groups {5, 12, 200} become [200, 5,
            // 12]. If 200 is absent, Remove does nothing and the inserted 200 simply matches no
            // parameters.
            groups.Sort();
            groups.Remove(200);
            groups.Insert(0, 200);
            // The snapshot keeps the header and member rows while Parameters is cleared and
            // refilled group by group.
            var snapshot = new List<SafetyParameter>(Parameters);
            List<SafetyParameter> groupMembers = new List<SafetyParameter>();
            Parameters.Clear();
            foreach (int groupId in groups)
            {
                foreach (SafetyParameter parameter in snapshot)
                {
                    if (parameter.Group != groupId)
                    {
                        continue;
                    }

                    groupMembers.Add(parameter);
                }

                // For group 3 with members at Index 1, 2 and 5, the header (Index 3) ends up
                // between 2 and 5.
                groupMembers.Sort((SafetyParameter a, SafetyParameter b) => a.Index.CompareTo(b.Index));
                foreach (SafetyParameter member in groupMembers)
                {
                    Parameters.Add(member);
                }

                groupMembers.Clear();
            }
        }

        /// <summary>
        /// Applying additionally requires the parameters to be editable and at least one tile to be
        /// loaded.
        /// </summary>
        private bool CanApplySettingsToDrive(object parameter) => IsApplySettingsToDriveCommandEnabled && CardView == null && _driveState.IsAccessible && !ParametersInReadOnlyMode && tiles.Count > 0;

        private bool CanChangePassword(object parameter) => IsChangePasswordCommandEnabled && CardView == null && _driveState.IsAccessible;

        /// <summary>
        /// Wraps any predicate so that a running UI-blocking operation disables the command
        /// whatever the predicate returns.
        /// </summary>
        private bool CanExecuteWhenNotBlocked(object parameter, Func<object, bool> canExecute) => !IsUiBlockingOperationOngoing && canExecute(parameter);

        private bool IsCardViewClosed(object parameter) => CardView == null;

        private bool CanPrintReport(object parameter) => IsPrintReportCommandEnabled && CardView == null && _driveState.IsAccessible;

        private bool CanReadSettingsFromDrive(object parameter) => IsReadSettingsFromDriveCommandEnabled && CardView == null && _driveState.IsAccessible;

        private bool CanRebootFso(object parameter) => IsRebootFsoCommandEnabled && CardView == null && _driveState.IsAccessible;

        /// <summary>
        /// Unlike the drive commands, configuring does not require an accessible drive.
        /// </summary>
        private bool CanConfigureSettings(object parameter) => CanConfigure && CardView == null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnloadTiles()
        {
            // Unsubscribing, disposing and clearing all run in one dispatcher call, so the bound
            // collection is changed on the dispatcher's thread.
            if (tiles != null)
                this._dispatcherProxy.Invoke(() =>
                {
                    UpdateTilesSubscription(tiles, false);
                    tiles.ToList().ForEach(t => t.Dispose());
                    tiles.Clear();
                });
        }
        #endregion Methods

        #region Event Handling
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateFilterSubscription(FilterViewModel filter, bool subscribe)
        {
            // A null filter is ignored; the flag chooses between attaching and detaching
            // ItemChecked.
            if (filter != null)
            {
                if (subscribe)
                {
                    filter.PropertyChanged += ItemChecked;
                }

                if (!subscribe)
                {
                    filter.PropertyChanged -= ItemChecked;
                }
            }
        }

        private void UpdateTilesSubscription(ObservableCollection<TileViewModel> tileCollection, bool subscribe)
        {
            if (tileCollection == null)
                return;

            if (subscribe)
            {
                tileCollection.ToList().ForEach(SubscribeTile);
                return;
            }

            // Both branches iterate a ToList copy, so the handlers act on a fixed set even if the
            // collection changes.
            tileCollection.ToList().ForEach(UnsubscribeTile);
        }

        private void SubscribeTile(TileViewModel tile) => tile.ViewVisibilityChanged += UpdateViewTypeSelector;

        private void UnsubscribeTile(TileViewModel tile) => tile.ViewVisibilityChanged -= UpdateViewTypeSelector;

        /// <summary>
        /// A null tile is skipped; otherwise the tile applies the current Filter value.
        /// </summary>
        private void FilterTile(TileViewModel tile) => tile?.Filter(Filter);
        #endregion Event Handling

        #region Invocation Helpers
        /// <summary>
        /// Returns the result of the settings manager's export of this view model.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SaveParametersOrder() => _safetySettingManager.ExportToFile(this);
        #endregion Invocation Helpers
    }
}
