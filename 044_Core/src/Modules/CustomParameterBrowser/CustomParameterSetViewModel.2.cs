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
using Drive = Core.Lib.BaseClass.Drive;
using Core.Modules.CustomParameterBrowser;

namespace Core.Modules.CustomParameterBrowser
{
    /// <summary>
    /// This class is used to represent and control parameter sets. 
    /// </summary>
    public partial class CustomParameterSetViewModel : IParameterBrowserDataSource, IDisposable
    {
        #region Public Methods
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
            // The key joins address, type, group and index with dots, e.g. "1.3", "P", 2, 5 gives
            // "1.3.P.2.5"; it is both the server item name and the ParameterList key.
            string uniquename = string.Format("{0}.{1}.{2}.{3}", driveAddress, type, group, index);

            // A key already present counts as success, so repeated adds of the same parameter
            // never duplicate list entries.
            if (ParameterList.ContainsKey(uniquename))
                return true;

            try
            {
                if (isBluetoothParam)
                    item = vUCbvfvKxc.Server?.Item(uniquename, true);
                else
                    item = TGmbGt7BCc?.Item(uniquename, true);
                if (item == null && breakIfItemNotExists) return false;
            }
            catch (Exception ex)
            {
                // Any exception from the server lookup is logged and reported as failure, leaving
                // the list unchanged.
                Oeib5kPZiE.LogError(string.Format("{0} {1}", uniquename, ex));
                return false;
            }

            if (item != null)
            {
                if (isBluetoothParam)
                    parameter = vUCbvfvKxc.Server?.Parameters(driveAddress, group, index);
                else
                    parameter = TGmbGt7BCc?.Parameters(driveAddress, group, index);
            }

            if (parameter != null)
            {
                var drive = dawb91Eb3v(plant_id, drive_id, isBluetoothParam);
                offlineParameter = new OfflineParameterViewModel(parameter);
                offlineParameter.Chart = parameterData.Chart;
                offlineParameter.Drive = drive;
            }
            else
            {
                var drive = CreateProxyForDrive(driveAddress);
                parameter = xq4bIyYSQS(group, index, parameterData.Name, parameterData.Chart, parameterData.Unit, parameterData.ValueDescriptions, parameterData.ValueNames, drive);
                offlineParameter = new OfflineParameterViewModel(parameter);
                offlineParameter.Chart = parameterData.Chart;
            }

            virtualParameterAdapter = CreateProxyForParameter(driveAddress, type, group, index, item);
            virtualParameterAdapter.Source = offlineParameter;
            virtualParameterAdapter.ParameterViewModel = parameter;

            var browserParameterItem = o0qbn4jtl0(plant_id, drive_id, parameter, offlineParameter, uniquename, false);
            cG5bsSI2lC.Add(browserParameterItem);
            /* Add the Physical Parameter to the list */
            this.ParameterList.Add(uniquename, virtualParameterAdapter);

            // noUpdate lets batch callers skip the view refresh per parameter; the cursor is saved
            // and restored because the refresh can change it.
            if (!noUpdate)
            {
                var cursor = DcDb7QQJI8.Cursor;
                DcDb7QQJI8.UpdateView();
                DcDb7QQJI8.RefreshView(true);
                DcDb7QQJI8.Cursor = cursor;
            }

            // This runs even when noUpdate is set, so the custom source flag always reflects the
            // current list.
            DcDb7QQJI8.SetParameterCustomSource(ParameterHotkeysExisting(DcDb7QQJI8.DataSource as IParameterBrowserDataSource));
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose(Guid id)
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // The parameterless and Guid overloads both end in the same guarded release path.
            Dispose(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshButtonAccessibility()
        {
            // BeginInvoke queues the button update instead of running it on the calling thread.
            s4CbbHOPSL.BeginInvoke(new Action(xwtbyL2SOl));
        }
        #endregion

        #region Protected Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CustomParameterBrowserViewFilterStatusChanged(object sender, Core.Events.ParameterFilterEventArgs e)
        {
            IEnumerable<BrowserParameterItem> visibleParameters;

            // Everything is hidden first, then only the chosen set is shown again, so no item
            // keeps a stale visible state.
            if (e.IsEnabled || e.GeneralFilter)
            {
                foreach (var param in Parameters)
                {
                    OnlyShowConfigurationParameters(param, false);
                }

                // With only the general filter, the set from mjKbFeLbZx is shown unfiltered; with
                // both flags it is further narrowed to configuration parameters.
                if (!e.IsEnabled)
                    visibleParameters = mjKbFeLbZx();
                else if (e.GeneralFilter)
                    visibleParameters = mjKbFeLbZx().Where<BrowserParameterItem>(x => x.Parameter.IsConfiguration);
                else
                    visibleParameters = Parameters.Where<BrowserParameterItem>(x => x.Parameter.IsConfiguration);
            }
            else
            {
                visibleParameters = Parameters;
            }

            foreach (var param in visibleParameters)
            {
                OnlyShowConfigurationParameters(param, true);
            }

            DcDb7QQJI8.RefreshView(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second call a no-op, so handlers are never detached twice.
            if (WP0bLibEae)
                return;
            /* Do not change or modify the order of the flowing lines. */
            if (disposing)
            {
                rkibqK3Xmc();
                atf = null;

                /* Unregister all Parameters */
                foreach (var parameter in this.Parameters)
                {
                    // Polling is suspended for every parameter before the server reference is
                    // cleared, since the server is needed to unregister them.
                    SuspendPolling(parameter.Parameter.Source, false);
                }
                PDQbxpXlh5 = null;

                // Handlers are removed before the references are nulled, otherwise the server and
                // connection would keep this object alive and keep calling it.
                if (this.TGmbGt7BCc != null)
                {
                    ((IAuthenticatedServer)this.TGmbGt7BCc).UserAuthenticationStateChanged -= kedbkOP4DN;
                    this.TGmbGt7BCc = null;
                }

                if (this.yGVbCagg22 != null)
                {
                    this.yGVbCagg22.ConnectionChanged -= s3lbDY3IJg;
                    this.yGVbCagg22 = null;
                }
            }

            // The flag is set even when disposing is false, so later calls return early.
            WP0bLibEae = true;
        }
        #endregion

        #region Private Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static VirtualParameterAdapter CreateProxyForParameter(object parameter, object parameter_source, int group, int index, object openSyncParameter)
        {
            var proxy = new VirtualParameterAdapter((IDataItem)openSyncParameter);
            proxy.Parameter = parameter;
            proxy.ParameterSource = parameter_source;
            proxy.Group = group;
            proxy.Index = index;
            return proxy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IDriveParameterSource CreateProxyForDrive(object drive)
        {
            VirtualParameterSourceAdapter proxy = new VirtualParameterSourceAdapter();
            proxy.Source.Instance = drive;
            // An empty user name marks the proxy drive as having no authenticated user.
            proxy.Source.Username = string.Empty;
            return proxy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ParameterHotkeysExisting(IParameterBrowserDataSource sender)
        {
            if (sender?.Parameters == null || sender.Parameters.Count() == 0)
                return false;
            var hotkeys = sender.Parameters
                .GroupBy(item => item.Parameter.Group, val => val.Parameter.Index)
                .Count();
            // True only when every parameter shares a single group; an empty or null source gives
            // false.
            return hotkeys == 1;
        }        

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddParameter(CustomParameterDTO parameter)
        {
            // Drive parameter to be added to the control
            ParameterData parameterData;
            bool added;
            int plant_id, drive_address;

            parameterData = parameter.ParameterData;
            if (parameterData == null)
                return;

            try
            {
                // The first try insists on a live item so that the loop below can look for the
                // parameter on other drives before falling back to offline.
                added = AddParameter(parameter.SourceName, parameter.Type, parameter.Group, parameter.Index, parameterData, false, true, parameter.IsBluetoothDrive);
                if (added)
                    return;
            }
            catch (Exception e)
            {
                Oeib5kPZiE.LogError(string.Format("{0}", e.Message));
            }

            var isParameter = OpcAddressParser.TryParse(parameter.SourceName, out plant_id, out drive_address);
            var drives = (TGmbGt7BCc == null ? null : TGmbGt7BCc.GetDrives());
            if (drives != null)
            {
                foreach (var drive in drives)
                {
                    // Skip the drive that has already been tried
                    if (isParameter && drive.PlantId == plant_id && drive.DriveAddress == drive_address)
                        continue;

                    // Other drives are tried as OPC drives only, never over Bluetooth.
                    added = AddParameter(string.Format("{0}.{1}", drive.PlantId, drive.DriveAddress), parameter.Type, parameter.Group, parameter.Index, parameterData, false, true, false);
                    if (added)
                        return;
                }
            }

            try
            {
                // Only reached when no drive had a live item, so the parameter appears offline
                // rather than being dropped.
                AddOffLineParameter(parameter.SourceName, parameter.Type, parameter.Group, parameter.Index, parameterData);
            }
            catch (Exception e)
            {
                Oeib5kPZiE.LogError(string.Format("{0}", e.Message));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddParameters(List<ParameterBaseDTO> parameters)
        {
            var cursor = DcDb7QQJI8.Cursor;
            DcDb7QQJI8.Cursor = System.Windows.Input.Cursors.Wait;

            foreach (var para in parameters)
            {
                // Entries that are not ParameterDTO are skipped.
                if (para is not ParameterDTO parameter)
                    continue;

                ParameterData parameterData = new();

                AddParameter(parameter.SourceName, parameter.Type, parameter.Group, parameter.Index, parameterData, false, false, parameter.IsBluetoothDrive);
            }

            DcDb7QQJI8.Cursor = cursor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnChangeDrive(object sender, ChangeDriveEventArgs e)
        {
            // The flag is raised around the rewrite and cleared before the view is refreshed once
            // at the end.
            dgKbPa2sI9(true);

            // Re write parameters w.r.t. active drive:

            for (int i = 0; i < e.Parameters.Count; i++)
            {
                ParameterDTO parameter = e.Parameters[i];
                ParameterViewModel parameterViewModel = e.OfflineParameters[i];

                atvb1FUqjp(e.DriveAddress, e.PlantId, parameter, parameterViewModel, true);
            }

            dgKbPa2sI9(false);
            DcDb7QQJI8.UpdateView();
            DcDb7QQJI8.RefreshView(true);
            DcDb7QQJI8.SetParameterCustomSource(ParameterHotkeysExisting(DcDb7QQJI8.DataSource as IParameterBrowserDataSource));
            JRrbinNmWM();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnItemsUpdating(object sender, ItemsUpdatingEventArgs e)
        {
            DHmbfSb0ST = e.InBeforeUpdatingState;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnParameterUpdated(object sender, Core.Lib.Events.ParameterEventArgs e)
        {
            if (atf != null)
            {
                atf(this, new Core.Lib.Events.ParameterEventArgs { Parameters = e.Parameters });
            }
        }
        #endregion
    }
}
