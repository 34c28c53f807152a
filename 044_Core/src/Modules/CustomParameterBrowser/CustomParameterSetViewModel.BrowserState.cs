/*
 * Works out whether the loaded parameter set can be transferred to drives, keeps browser tiles in
 * step with drive login state, and moves parameter entries between drive addresses. Parameters,
 * which holds the browser items, and ParameterList, which maps keys to entries, are shared state,
 * and several methods here change both together. IsTransferToDriveEnabled feeds
 * RefreshParameterBrowser, which copies its result into the view. Authentication events go through
 * UpdateTileNumberLifetimeState, which replaces each tile's view model with the server's copy or
 * marks the tile disconnected. ConnectViewModelWithBrowserParameter re-keys one entry from its
 * source address to a target drive, using an online adapter or an offline placeholder.
 */
using Core.Bluetooth;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Core.Modules.ParameterBrowser.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Core.Modules.CustomParameterBrowser
{
    public partial class CustomParameterSetViewModel : IParameterBrowserDataSource, IDisposable
    {
        /// <summary>
        /// Resolves one drive per distinct (Channel, DriveNode) pair and asks the accessibility
        /// service whether it can be written to. The first drive that cannot be written decides the
        /// result, along with its own description. Entries with no view model, or with a negative
        /// group or index, are not checked.
        /// </summary>
        private DriveAccessibility IsTransferToDriveEnabled()
        {
            // Return disabled when diconnected or no accessibility service injected  

            if (_opcServer == null || _driveAccessibilityService == null)
            {
                return new DriveAccessibility(false, _localizationProvider.GetTranslation("driveTransferNotAvailable"));
            }

            // Only the first entry per drive is checked, so each drive is queried once rather than
            // once per parameter.
            var itemsToCheck = Parameters == null
                ? Enumerable.Empty<BrowserParameterItem>()
                : Parameters
                    .Where(p => p.ParameterViewModel != null
                                && p.ParameterViewModel.Group >= 0
                                && p.ParameterViewModel.Index >= 0)
                    .GroupBy(p => new { p.Channel, p.DriveNode })
                    .Select(g => g.First());

            // Because this is a set, two groups that resolve to the same drive object are counted
            // once; only the count matters for the final result.
            var uniqueDrives = new HashSet<IDeviceDrive>();
            foreach (var param in itemsToCheck)
            {
                if (param == null)
                    continue;

                IDeviceDrive drive = null;
                if(_opcServer != null)
                    drive = _opcServer.GetDrive(param.Channel, param.DriveNode);

                if (drive == null)
                    continue;

                var accessibility = _driveAccessibilityService.CanWriteToDrive(drive);
                
                DriveAccessibility driveAccessibility = accessibility;
                    
                // The loop stops here, so drives after a refused one are never queried.
                if (!driveAccessibility.IsAccessible)
                    return driveAccessibility;

                uniqueDrives.Add(drive);
            }

            // Example: three parameters on drive A and one on drive B make two queries; if both
            // allow writes the result is accessible. If no pair resolves to a drive, the count is
            // zero and the result is not accessible.
            return new DriveAccessibility(uniqueDrives.Count > 0, _localizationProvider.GetTranslation("noUniqueDrives"));
        }

        /// <summary>
        /// Puts the enabled flag and the tooltip text from the accessibility check onto the view.
        /// </summary>
        private void RefreshParameterBrowser()
        {
            var accessibility = IsTransferToDriveEnabled();
            _parameterSetView.IsTransferToDriveEnabled = accessibility.IsAccessible;
            _parameterSetView.TransferToDriveTooltip = accessibility.IsAccessible
                ? _localizationProvider.GetTranslation("driveTransferNotAvailable")
                : accessibility.Description;
        }

        /// <summary>
        /// Removes both the ParameterList entry and the matching browser item for each
        /// ParameterDTO; other DTO types are ignored.
        /// </summary>
        private void RemoveParameters(List<ParameterBaseDTO> parametersToRemove)
        {
            foreach (ParameterBaseDTO parameterBaseDto in parametersToRemove)
            {
                if (parameterBaseDto is ParameterDTO dto)
                {
                    // The key is built from source name, type, group and index in the format used
                    // when the entry was added, or the entry is not found.
                    string key = string.Format("{0}.{1}.{2}.{3}", dto.SourceName, dto.Type, dto.Group, dto.Index);

                    if(ParameterList.ContainsKey(key))
                    {
                        BrowserParameterItem browserParameterItem = null;
                        // Items are matched by group and index only, not by drive, and when
                        // several match, the last one in the list is removed.
                        foreach (BrowserParameterItem parameter in Parameters)
                        {
                            if (dto.Group == parameter.ParameterViewModel.Group && dto.Index == parameter.ParameterViewModel.Index)
                                browserParameterItem = parameter;
                        }

                        if (browserParameterItem != null)
                            Parameters.Remove(browserParameterItem);

                        // The key is removed even when no browser item matched.
                        ParameterList.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// Republishes monitor parameters through the event aggregator so that subscribers
        /// elsewhere receive them.
        /// </summary>
        private void OnWindowMonitorEvent(object sender, ParameterEventArgs args)
        {
            _eventAggregator.GetEvent<WindowMonitorParameterAdd>().Publish(args.Parameters);
        }

        private void OnUserAuthenticationStateChanged(object sender, UserAuthenticationStateChangedEventArgs args)
        {
            // Only events that carry a drive affect tiles.
            if(args != null && args.IsDriveDefined) 
            {
                IBaseDrive drive = args.Drive;
                UpdateTileNumberLifetimeState(drive.Channel, drive.DriveNode, args.IsUserAuthenticated);
            }
        }

        private void SetWaitCursor(bool isBusy)
        {
            Mouse.OverrideCursor = isBusy ? Cursors.Wait : null;
        }

        /// <summary>
        /// Refreshes every tile bound to one drive after a login change. Logging out always marks
        /// the tiles disconnected, even when the server still has their view model.
        /// </summary>
        private void UpdateTileNumberLifetimeState(int channel, int driveNode, bool isLoggedIn)
        {
            var parameters = _parameters
                .Where(p => p.DriveNode == driveNode && p.Channel == channel);

            foreach (var parameter in parameters)
            {
                // The address comes from the tile's own channel and node, which the filter above
                // has already made equal to the arguments.
                var paramName = OpcAddressParser.ToDriveAddress(parameter.Channel, parameter.DriveNode);

                ParameterViewModel param = null;
                if (_opcServer != null)
                {
                    param = _opcServer.GetParameterViewModel(paramName, parameter.ParameterViewModel.Group, parameter.ParameterViewModel.Index);
                }

                if (param == null || !isLoggedIn)
                {
                    parameter.IsConnected = false;
                    continue;
                }

                parameter.ParameterViewModel = param;
                parameter.IsConnected = true;
            }

            // The redraw goes through the dispatcher proxy. The final refresh in
            // ConnectViewModelWithBrowserParameter calls the view directly instead.
            _dispatcherProxy.Invoke(() => _parameterSetView.RefreshView(true));
        }

        /// <summary>
        /// Moves a parameter from the drive named in its SourceName to the drive at
        /// driveNode/channel. If the target drive is connected and has the parameter, the existing
        /// item is repointed and a live adapter replaces the old entry. Otherwise the item is
        /// swapped for an offline placeholder that keeps the stored value from vm. suppressRefresh
        /// lets callers skip the view refresh at the end.
        /// </summary>
        private void ConnectViewModelWithBrowserParameter(
            int driveNode,
            int channel,
            ParameterDTO parameterInformation,
            ParameterViewModel vm,
            bool suppressRefresh = false)
        {
            IServer server = _opcServer;
            string sourceName = parameterInformation?.SourceName;

            // A SourceName that does not parse as a drive address ends the call with no change.
            if (!OpcAddressParser.TryParse(sourceName, out int sourceDriveNode, out int sourceChannel))
                return;

            // Bluetooth parameters use the Bluetooth connection's server instead. This can be
            // null, and the steps below then take the offline path.
            if (parameterInformation.IsBluetoothDrive)
                server = _bluetoothConnection?.ServerInstance;

            string oldKey = string.Format(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(72258),
                sourceName,
                parameterInformation.Type,
                parameterInformation.Group,
                parameterInformation.Index);
            string address = string.Format(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(72446), driveNode, channel);
            // Built by the same call as oldKey, with the target address in place of the source
            // name, so the two keys differ only in their drive part.
            string key = string.Format(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(72258),
                address,
                parameterInformation.Type,
                parameterInformation.Group,
                parameterInformation.Index);

            // Only entries already registered under their source key are moved.
            if (!ParameterList.ContainsKey(oldKey))
                return;

            IDataItem dataItem;
            try
            {
                // A failed lookup is logged and treated as no data item; the offline adapter below
                // can then wrap null.
                dataItem = server != null
                    ? (IDataItem)server.GetDataItem(key, true)
                    : null;
            }
            catch (Exception ex)
            {
                _logger.Debug($"GetRequest failed: {key}, {ex}");
                dataItem = null;
            }

            // The browser item is looked up by the source drive and channel parsed from
            // SourceName, not by the target.
            BrowserParameterItem item = FindBrowserParameterItem(sourceDriveNode, sourceChannel,
                parameterInformation.Group, parameterInformation.Index);

            if (item?.ParameterViewModel == null)
                return;

            ParameterViewModel targetViewModel = server != null
                ? server.GetParameterViewModel(address, item.ParameterViewModel.Group, item.ParameterViewModel.Index)
                : null;

            // Getting a view model is not enough: the drive must also report IsConnected, or the
            // offline branch is taken.
            bool isConnected = server != null && server.GetDrive(channel, driveNode)?.IsConnected == true;

            if (targetViewModel != null && isConnected)
            {
                // If the target key is already registered, nothing is changed, but the view is
                // still refreshed below.
                if (!ParameterList.ContainsKey(key))
                {
                    item.ParameterViewModel = targetViewModel;
                    item.DriveNode = driveNode;
                    item.Channel = channel;
                    item.OfflineParameterViewModel = vm;
                    // Only the old key is removed here; the item stays in _parameters and is
                    // reused with its new drive coordinates.
                    ParameterList.Remove(oldKey);

                    IDataItem targetDataItem;
                    try
                    {
                        targetDataItem = server != null
                            ? (IDataItem)server.GetDataItem(key, true)
                            : null;
                    }
                    catch (Exception ex)
                    {
                        _logger.Debug($"TagExistsRequest for {key} failed.: {ex}");
                        targetDataItem = null;
                    }

                    var adapter = new VirtualParameterAdapter(targetDataItem)
                    {
                        DriveAddress = address,
                        ParameterType = parameterInformation.Type,
                        Group = targetViewModel.Group,
                        Index = targetViewModel.Index
                    };

                    GetDriveParameterSource(channel, driveNode, parameterInformation.IsBluetoothDrive);
                    adapter.OfflineParameterViewModel = vm;
                    adapter.OnlineParameterViewModel = targetViewModel;

                    // The new adapter replaces the old entry under the target key, so each
                    // parameter stays registered once.
                    ParameterList.Add(key, adapter);
                }
            }
            else
            {
                // The offline view model gets an unknown type, and its value comes from vm, so the
                // tile can show the stored value without a live drive.
                IDriveParameterSource offlineSource = CreateProxyForDrive(address);

                ParameterViewModel offlineViewModel = CreateMissingParameterViewModel(
                    parameterInformation.Group,
                    parameterInformation.Index,
                    parameterInformation.Name ?? vm.Name,
                    vm.ValueAsObject,
                    DriveParameterType.Unknown,
                    0,
                    null,
                    offlineSource);

                BrowserParameterItem offlineItem = CreateBrowserParameterItem(channel, driveNode, offlineViewModel, vm, key, false);

                var offlineAdapter = new VirtualParameterAdapter(dataItem)
                {
                    DriveAddress = address,
                    ParameterType = parameterInformation.Type,
                    Group = parameterInformation.Group,
                    Index = parameterInformation.Index
                };

                offlineAdapter.OfflineParameterViewModel = vm;
                offlineAdapter.OnlineParameterViewModel = offlineViewModel;

                // This checks the old item's current value, but the offline value is copied from
                // vm.
                if (item.ParameterViewModel.Value != null)
                    offlineAdapter.OfflineValue = vm.Value;

                // The old item and key are removed before the new ones are added, so each list
                // holds one entry for this parameter.
                _parameters.Remove(item);
                ParameterList.Remove(oldKey);
                _parameters.Add(offlineItem);
                ParameterList.Add(key, offlineAdapter);
            }

            // Batch callers pass suppressRefresh to avoid redrawing the view once per parameter.
            if (suppressRefresh)
                return;

            _parameterSetView.RefreshView(true);
        }
    }
}
