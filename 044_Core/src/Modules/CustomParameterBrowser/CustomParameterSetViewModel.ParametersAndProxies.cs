/*
 * Builds and maintains the parameter list of a custom parameter set: each parameter is looked up
 * as a live data item on the OPC or Bluetooth server, wrapped in a VirtualParameterAdapter with
 * online and offline view models, and stored both in the browser item list and in ParameterList
 * under a dotted unique name. When no live item exists, a placeholder view model is built from the
 * stored ParameterData, and the DTO path tries other OPC drives and then an offline entry. Filter,
 * drive-change and update events change visibility, rebind view models or forward to CopyWindow,
 * then refresh the view. Disposal detaches events and stops item updates once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Windows.Input;
using Core.Bluetooth;
using Core.Configuration;
using Core.Events;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.Utils;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Core.Modules.ParameterBrowser.Views;
using Newtonsoft.Json.Linq;
using Core.Modules.CustomParameterBrowser;

namespace Core.Modules.CustomParameterBrowser
{
    /// <summary>
    /// This class is used to represent and control parameter sets. 
    /// </summary>
    public partial class CustomParameterSetViewModel : IParameterBrowserDataSource, IDisposable
    {
        /// <summary>
        /// Set at the end of Dispose(bool) so repeated disposal returns early.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Mirrors the IsUpdating flag of the last ItemsUpdating event.
        /// </summary>
        private bool itemsUpdating;

        #region Public Methods
        /// <summary>
        /// Returns true when the parameter is added or already present, false on null data, an
        /// unparsable drive address, a failed lookup, or a missing item when breakIfItemNotExists
        /// is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddParameter(string driveAddress, string type, int group, int index, ParameterData parameterData, bool noUpdate = false, bool breakIfItemNotExists = false, bool isBluetoothParam = false)
        {
            int plant_id, drive_id;
            IDataItem item;
            ParameterViewModel parameter = null;

            OfflineParameterViewModel offlineParameter;
            VirtualParameterAdapter virtualParameterAdapter;

            if (parameterData == null)
            {
                return false;
            }

            /* Get the index */
            if (!OpcAddressParser.TryParse(driveAddress, out plant_id, out drive_id))
                return false;
            // Key shared by the server lookup and ParameterList, e.g. drive "D", type "P", group
            // 3, index 7 gives "D.P.3.7".
            string uniquename = string.Format("{0}.{1}.{2}.{3}", driveAddress, type, group, index);

            // A duplicate counts as success, so callers that retry other drives stop here instead
            // of adding a second entry.
            if (ParameterList.ContainsKey(uniquename))
                return true;

            try
            {
                if (isBluetoothParam)
                    item = _bluetoothConnection.ServerInstance?.GetDataItem(uniquename, true);
                else
                    item = _opcServer?.GetDataItem(uniquename, true);
                // With breakIfItemNotExists false, a missing item falls through and a placeholder
                // parameter is built below.
                if (item == null && breakIfItemNotExists) return false;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0} {1}", uniquename, ex));
                return false;
            }

            // The online view model is only requested when a live item exists; otherwise parameter
            // stays null.
            if (item != null)
            {
                if (isBluetoothParam)
                    parameter = _bluetoothConnection.ServerInstance?.GetParameterViewModel(driveAddress, group, index);
                else
                    parameter = _opcServer?.GetParameterViewModel(driveAddress, group, index);
            }

            if (parameter != null)
            {
                offlineParameter = new OfflineParameterViewModel(parameter);
            }
            else
            {
                // No live view model: a placeholder is built from the stored name, offline value,
                // type, decimals and value names, attached to a fresh drive proxy.
                var drive = CreateProxyForDrive(driveAddress);
                parameter = CreateMissingParameterViewModel(group, index, parameterData.Name, parameterData.OfflineObjectValue, parameterData.ParameterType, parameterData.DisplayDecimals, parameterData.ValueNames, drive);
                offlineParameter = new OfflineParameterViewModel(parameter);
            }

            // item may be null here, giving an adapter without a live data item; Dispose skips
            // such adapters.
            virtualParameterAdapter = CreateProxyForParameter(driveAddress, type, group, index, item);
            virtualParameterAdapter.OfflineParameterViewModel = offlineParameter;
            virtualParameterAdapter.OnlineParameterViewModel = parameter;

            var browserParameterItem = CreateBrowserParameterItem(plant_id, drive_id, parameter, offlineParameter, uniquename, false);
            _parameters.Add(browserParameterItem);
            /* Add the Physical Parameter to the list */
            this.ParameterList.Add(uniquename, virtualParameterAdapter);

            // Bulk callers can pass noUpdate to skip a refresh per parameter; the cursor is saved
            // and restored around RefreshView.
            if (!noUpdate)
            {
                var cursor = _parameterSetView.Cursor;
                _parameterSetView.RefreshView(true);
                _parameterSetView.Cursor = cursor;
            }

            return true;
        }

        /// <summary>
        /// The id is ignored; this simply runs the normal disposal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose(Guid id)
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshButtonAccessibility()
        {
            // Queued asynchronously on the dispatcher, so the method returns before
            // RefreshParameterBrowser runs.
            _dispatcherProxy.BeginInvoke(new Action(RefreshParameterBrowser));
        }
        #endregion

        #region Protected Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CustomParameterBrowserViewFilterStatusChanged(object sender, Core.Events.ParameterFilterEventArgs e)
        {
            IEnumerable<BrowserParameterItem> visibleParameters;

            // Every item is hidden first so that only the set chosen below ends up visible. With
            // only IsFilteringAtDefault, all changed parameters show; with both flags, changed
            // non-signal parameters; with only IsFiltering, every non-signal parameter.
            if (e.IsFiltering || e.IsFilteringAtDefault)
            {
                foreach (var param in Parameters)
                {
                    param.IsVisible = false;
                }

                // With only the general filter, the set from GetChangedParameters is shown unfiltered; with
                // both flags it is further narrowed to configuration parameters.
                if (!e.IsFiltering)
                    visibleParameters = GetChangedParameters();
                else if (e.IsFilteringAtDefault)
                    visibleParameters = GetChangedParameters().Where<BrowserParameterItem>(x => !x.ParameterViewModel.IsSignal);
                else
                    visibleParameters = Parameters.Where<BrowserParameterItem>(x => !x.ParameterViewModel.IsSignal);
            }
            else
            {
                // No filter active: every parameter is made visible again.
                visibleParameters = Parameters;
            }

            foreach (var param in visibleParameters)
            {
                param.IsVisible = true;
            }

            _parameterSetView.RefreshView(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // Guards against a second disposal, which would otherwise work on the already nulled
            // server and source.
            if (_disposed)
                return;
            /* Do not change or modify the order of the flowing lines. */
            if (disposing)
            {
                UnregisterViewEvents();
                CopyWindow = null;

                /* Unregister all Parameters */
                foreach (var adapter in this.ParameterList.Values)
                {
                    if (adapter.Item != null)
                        _opcServer?.StopUpdatingItem(adapter.Item);
                }
                _driveAccessibilityService = null;

                if (this._opcServer != null)
                {
                    ((IAuthenticatedServer)this._opcServer).UserAuthenticationStateChanged -= OnUserAuthenticationStateChanged;
                    this._opcServer = null;
                }

                if (this._driveParameterSource != null)
                {
                    this._driveParameterSource.ConnectionChanged -= OnConnectionChanged;
                    this._driveParameterSource = null;
                }
            }

            _disposed = true;
        }
        #endregion

        #region Private Constructors
        /// <summary>
        /// The object arguments are cast to string and IDataItem, so a value of any other type
        /// throws InvalidCastException; a null item is allowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static VirtualParameterAdapter CreateProxyForParameter(object parameter, object parameter_source, int group, int index, object openSyncParameter)
        {
            var proxy = new VirtualParameterAdapter((IDataItem)openSyncParameter);
            proxy.DriveAddress = (string)parameter;
            proxy.ParameterType = (string)parameter_source;
            proxy.Group = group;
            proxy.Index = index;
            return proxy;
        }

        /// <summary>
        /// The argument is not used; each call returns a new, independent source adapter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IDriveParameterSource CreateProxyForDrive(object drive)
        {
            VirtualParameterSourceAdapter proxy = new VirtualParameterSourceAdapter();
            return proxy;
        }

        /// <summary>
        /// Counts distinct Group values among the parameters; true only when all share one group,
        /// e.g. groups 2, 2, 2 give true and 2, 3 give false. An empty or null list gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ParameterHotkeysExisting(IParameterBrowserDataSource sender)
        {
            if (sender?.Parameters == null || sender.Parameters.Count() == 0)
                return false;
            var hotkeys = sender.Parameters
                .GroupBy(item => item.ParameterViewModel.Group, val => val.ParameterViewModel.Index)
                .Count();
            return hotkeys == 1;
        }        

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddParameter(CustomParameterDTO parameter)
        {
            // Drive parameter to be added to the control
            ParameterData parameterData;
            bool added;
            int plant_id, drive_address;

            // Relies on a conversion from CustomParameterDTO to ParameterData; a null result
            // aborts without adding anything.
            parameterData = (ParameterData)parameter;
            if (parameterData == null)
                return;

            try
            {
                // First attempt uses the stored address and requires a live item, so a missing
                // item returns false instead of creating a placeholder.
                added = AddParameter(parameter.DriveAddress, parameter.ParameterType, parameter.Group, parameter.Index, parameterData, false, true, parameter.IsBluetoothDrive);
                if (added)
                    return;
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}", e.Message));
            }

            // When the stored address does not parse, isParameter is false and no drive is skipped
            // in the loop below.
            var isParameter = OpcAddressParser.TryParse(parameter.DriveAddress, out plant_id, out drive_address);
            var drives = (_opcServer == null ? null : _opcServer.GetDrives());
            if (drives != null)
            {
                foreach (var drive in drives)
                {
                    // Skip the drive that has already been tried
                    if (isParameter && drive.Channel == plant_id && drive.DriveNode == drive_address)
                        continue;

                    // Each remaining OPC drive is tried as a non-Bluetooth source at the same
                    // group and index; the first drive with a live item wins.
                    added = AddParameter(OpcAddressParser.ToDriveAddress(drive.Channel, drive.DriveNode), parameter.ParameterType, parameter.Group, parameter.Index, parameterData, false, true, false);
                    if (added)
                        return;
                }
            }

            try
            {
                // Last resort when no drive has the item.
                AddOffLineParameter(parameter.DriveAddress, parameter.ParameterType, parameter.Group, parameter.Index, parameterData);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}", e.Message));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddParameters(List<ParameterBaseDTO> parameters)
        {
            var cursor = _parameterSetView.Cursor;
            _parameterSetView.Cursor = System.Windows.Input.Cursors.Wait;

            foreach (var para in parameters)
            {
                // Entries that are not ParameterDTO are skipped.
                if (para is not ParameterDTO parameter)
                    continue;

                // An empty ParameterData passes the null check, and with breakIfItemNotExists
                // false a missing item gets a placeholder built from these empty values.
                ParameterData parameterData = new();

                AddParameter(parameter.SourceName, parameter.Type, parameter.Group, parameter.Index, parameterData, false, false, parameter.IsBluetoothDrive);
            }

            // The cursor saved before the loop is put back; each AddParameter call also refreshes
            // the view, since noUpdate is false.
            _parameterSetView.Cursor = cursor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnChangeDrive(object sender, ChangeDriveEventArgs e)
        {
            // Online mode is switched on only while the parameters are rebound to the new drive,
            // then switched off before refreshing.
            SetOnlineMode(true);

            // Re write parameters w.r.t. active drive:

            for (int i = 0; i < e.Parameters.Count; i++)
            {
                ParameterDTO parameter = e.Parameters[i];
                // Parameters and OfflineParameters are read by the same index, so
                // OfflineParameters needs at least as many entries as Parameters.
                ParameterViewModel parameterViewModel = e.OfflineParameters[i];

                ConnectViewModelWithBrowserParameter(e.Node, e.Channel, parameter, parameterViewModel, true);
            }

            SetOnlineMode(false);
            _parameterSetView.RefreshView(true);
            RefreshParameterBrowser();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnItemsUpdating(object sender, ItemsUpdatingEventArgs e)
        {
            itemsUpdating = e.IsUpdating;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnParameterUpdated(object sender, Core.Lib.Events.ParameterEventArgs e)
        {
            // CopyWindow is cleared on disposal, so after that no update is forwarded.
            if (CopyWindow != null)
            {
                CopyWindow(this, new Core.Lib.Events.ParameterEventArgs { Parameters = e.Parameters });
            }
        }
        #endregion
    }
}
