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
        private DriveAccessibility IsTransferToDriveEnabled()
        {
            // Return disabled when diconnected or no accessibility service injected  

            if (TGmbGt7BCc == null || PDQbxpXlh5 == null)
            {
                // Without a server or an accessibility service no drive can be checked, so
                // transfer is reported unavailable.
                return new DriveAccessibility(false, tidbutnh1Q.GetLocalizedString("driveTransferNotAvailable"));
            }

            // Only the first entry per source name is checked, so each drive is queried once
            // rather than once per parameter.
            var itemsToCheck = Parameters == null
                ? Enumerable.Empty<BrowserParameterItem>()
                : Parameters
                    .Where(p => !string.IsNullOrEmpty(p.SourceName)
                                && p.Group >= 0
                                && p.Index >= 0)
                    .GroupBy(p => p.SourceName)
                    .Select(g => g.First());

            var uniqueDrives = new HashSet<IDeviceDrive>();
            foreach (var param in itemsToCheck)
            {
                if (param == null)
                    continue;

                IDeviceDrive drive = null;
                if(TGmbGt7BCc != null)
                    drive = TGmbGt7BCc.GetDrive(param.DriveNode, param.Channel);

                if (drive == null)
                    continue;

                var accessibility = PDQbxpXlh5.IsDriveTransferEnabled(drive);
                
                DriveAccessibility driveAccessibility = accessibility;
                    
                // One inaccessible drive disables transfer for the whole set, and its reason is
                // returned as is.
                if (!driveAccessibility.IsAccessible)
                    return driveAccessibility;

                uniqueDrives.Add(drive);
            }

            // Transfer stays disabled when no listed parameter resolves to a drive.
            return new DriveAccessibility(uniqueDrives.Count > 0, tidbutnh1Q.GetLocalizedString("noUniqueDrives"));
        }

        private void RefreshParameterBrowser()
        {
            var accessibility = IsTransferToDriveEnabled();
            DcDb7QQJI8.SetTransferToDriveButtonEnability(accessibility.IsAccessible);
            DcDb7QQJI8.SetTransferToDriveButtonTooltip(accessibility.IsAccessible
                ? tidbutnh1Q.GetLocalizedString("driveTransferNotAvailable")
                : accessibility.Reason);
        }

        private void RemoveParameters(List<ParameterBaseDTO> parametersToRemove)
        {
            foreach (ParameterBaseDTO parameterBaseDto in parametersToRemove)
            {
                if (parameterBaseDto is ParameterDTO dto)
                {
                    // The key is built from source name, type, group and index; it must match the
                    // format used when the entry was added, or the entry is not found.
                    string key = dto.SourceName + string.Empty + dto.Type + "-" + dto.Group + "-" + dto.Index;

                    if(ParameterList.ContainsKey(key))
                    {
                        BrowserParameterItem browserParameterItem = null;
                        // The last item with matching group and index is the one removed.
                        foreach (BrowserParameterItem parameter in Parameters)
                        {
                            if (dto.Group == parameter.ParameterViewModel.Group && dto.Index == parameter.ParameterViewModel.Index)
                                browserParameterItem = parameter;
                        }

                        if (browserParameterItem != null)
                            Parameters.Remove(browserParameterItem);

                        ParameterList.Remove(key);
                    }
                }
            }
        }

        private void OnWindowMonitorEvent(object sender, ParameterEventArgs args)
        {
            EA7bEFJf9F.GetEvent<WindowMonitorParameterAdd>().Publish(args.Parameters);
        }

        private void OnUserAuthenticationStateChanged(object sender, UserAuthenticationStateChangedEventArgs args)
        {
            // Only events that carry a base drive affect tiles; the slave address is passed as the
            // channel and the master address as the drive node.
            if(args != null && args.HasBaseDrive) 
            {
                IBaseDrive drive = args.BaseDrive;
                UpdateTileNumberLifetimeState(drive.SlaveAddress, drive.MasterAddress, args.IsLoggedIn);
            }
        }

        private void SetWaitCursor(bool isBusy)
        {
            // Passing null restores the normal cursor chosen by WPF.
            Mouse.OverrideCursor = isBusy ? Cursors.Wait : null;
        }

        private void UpdateTileNumberLifetimeState(int channel, int driveNode, bool isLoggedIn)
        {
            var parameters = cG5bsSI2lC
                .Where(p => p.DriveNode == driveNode && p.Channel == channel);

            // Selection is cleared first, since the view models behind the selected rows may be
            // replaced below.
            DcDb7QQJI8.ClearSelection();
            foreach (var parameter in parameters)
            {
                var paramName = OpcAddressParser.Build(parameter.DriveNode, parameter.Channel, string.Empty);

                ParameterViewModel param = null;
                if (TGmbGt7BCc != null)
                {
                    param = TGmbGt7BCc.GetViewModel(paramName, parameter.ParameterViewModel.Group, parameter.ParameterViewModel.Index);
                }

                // On logout, or when the server has no view model for the parameter, the tile
                // stays listed but disabled.
                if (param == null || !isLoggedIn)
                {
                    parameter.Enabled = false;
                    continue;
                }

                parameter.ParameterViewModel = param;
                parameter.Enabled = true;
            }

            // The refresh is marshalled to the UI thread, since authentication events may arrive
            // on another thread.
            s4CbbHOPSL.RunOnUI(() => DcDb7QQJI8.RefreshView(true));
        }

        private void ConnectViewModelWithBrowserParameter(
            int driveNode,
            int channel,
            ParameterDTO parameterInformation,
            ParameterViewModel vm,
            bool suppressRefresh = false)
        {
            IServer server = TGmbGt7BCc;
            string sourceName = parameterInformation?.SourceName;

            // A source name that does not parse as a drive address leaves everything unchanged; a
            // null name takes this path too.
            if (!OpcAddressParser.TryParse(sourceName, out int sourceDriveNode, out int sourceChannel))
                return;

            // Bluetooth parameters are resolved through the Bluetooth server instead, which may be
            // null when no Bluetooth link exists.
            if (parameterInformation.IsBluetooth)
                server = vUCbvfvKxc?.Server;

            string oldKey = string.Format(x3AuvJP95wWOmuKdN7hI(72258),
                sourceName,
                parameterInformation.Type,
                parameterInformation.Group,
                parameterInformation.Index);
            string address = string.Format(x3AuvJP95wWOmuKdN7hI(72446), driveNode, channel);
            string key = string.Format(x3AuvJP95wWOmuKdN7hI(72258),
                address,
                parameterInformation.Type,
                parameterInformation.Group,
                parameterInformation.Index);

            // Only parameters already listed under their old key can be re-linked.
            if (!ParameterList.ContainsKey(oldKey))
                return;

            IDataItem dataItem;
            try
            {
                // A failed data item lookup is logged and treated as no data item, so the offline
                // path can still proceed.
                dataItem = server != null
                    ? (IDataItem)server.GetDataItem(key, true)
                    : null;
            }
            catch (Exception ex)
            {
                Oeib5kPZiE.LogDebug($"GetRequest failed: {key}, {ex}");
                dataItem = null;
            }

            BrowserParameterItem item = FindBrowserParameterItem(sourceDriveNode, sourceChannel,
                parameterInformation.Group, parameterInformation.Index);

            if (item?.ParameterViewModel == null)
                return;

            ParameterViewModel targetViewModel = server != null
                ? server.GetViewModel(address, item.ParameterViewModel.Group, item.ParameterViewModel.Index)
                : null;

            bool isConnected = server != null && server.GetDrive(driveNode, channel)?.IsConnected == true;

            // The parameter is re-linked only when the target view model exists and its drive
            // reports connected; otherwise the offline branch builds a standalone entry.
            if (targetViewModel != null && isConnected)
            {
                // If the target key is already listed, nothing is re-linked, so the same parameter
                // is never entered twice under one key.
                if (!ParameterList.ContainsKey(key))
                {
                    item.ParameterViewModel = targetViewModel;
                    item.DriveNode = driveNode;
                    item.Channel = channel;
                    item.Key = key;
                    item.SourceParameterViewModel = vm;
                    // The old key is dropped before the new adapter is added, so ParameterList
                    // holds the item under only one key.
                    ParameterList.Remove(oldKey);

                    IDataItem targetDataItem;
                    try
                    {
                        targetDataItem = server != null
                            ? (IDataItem)server.GetDataItem(item.Key, true)
                            : null;
                    }
                    catch (Exception ex)
                    {
                        Oeib5kPZiE.LogDebug($"TagExistsRequest for {item.Key} failed.: {ex}");
                        targetDataItem = null;
                    }

                    var adapter = new VirtualParameterAdapter(
                        address,
                        parameterInformation.Type,
                        targetViewModel.Group,
                        targetViewModel.Index,
                        targetDataItem);

                    IDriveParameterSource source = CreateDriveParameterSource(driveNode, channel, parameterInformation.IsBluetooth);
                    adapter.SourceViewModel = vm;
                    adapter.Parameter.Source = source;

                    ParameterList.Add(item.Key, adapter);
                }
            }
            else
            {
                // Offline fallback: a new view model and item are built on an offline source for
                // the target address, keeping the parameter visible without a connected drive.
                IDriveParameterSource offlineSource = new OfflineDriveParameterSource(address);

                ParameterViewModel offlineViewModel = CreateParameterViewModel(
                    parameterInformation.Group,
                    parameterInformation.Index,
                    parameterInformation.Name ?? vm.Name,
                    parameterInformation.Description,
                    DriveParameterType.Unknown,
                    0,
                    null,
                    offlineSource);

                BrowserParameterItem offlineItem = CreateBrowserParameterItem(driveNode, channel, offlineViewModel, vm, key, false);

                var offlineAdapter = new VirtualParameterAdapter(
                    address,
                    parameterInformation.Type,
                    parameterInformation.Group,
                    parameterInformation.Index,
                    dataItem);

                offlineAdapter.SourceViewModel = vm;
                offlineAdapter.ParameterViewModel = offlineViewModel;

                if (item.Value != null)
                    offlineAdapter.Value = vm.Value;

                // The old item is swapped for the offline item in both collections, so the list
                // and the key map stay in step.
                cG5bsSI2lC.Remove(item);
                ParameterList.Remove(item.Key);
                cG5bsSI2lC.Add(offlineItem);
                ParameterList.Add(offlineItem.Key, offlineAdapter);
            }

            // Batch callers pass suppressRefresh to avoid clearing the selection and redrawing the
            // view once per parameter.
            if (suppressRefresh)
                return;

            DcDb7QQJI8.ClearSelection();
            DcDb7QQJI8.RefreshView(true);
        }
    }
}
