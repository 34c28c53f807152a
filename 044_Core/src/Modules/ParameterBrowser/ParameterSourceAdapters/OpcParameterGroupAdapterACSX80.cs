/*
 * Wraps one OPC group as a drive parameter group and turns its data items into ACSX80 parameter
 * view models held in the inherited ParameterList. GetParameter fetches a single item by a key
 * built from drive address, group and index, while LoadParameters walks every item of the group
 * once. Each new view model is subscribed to its item's Updated and UpdatedAllProperties events so
 * value changes reach it. The itemsLoaded flag makes bulk loading a one-time step per instance.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.OpcServer.Wrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    public class OpcParameterGroupAdapterACSX80 : DriveParameterGroupBase, IDriveParameterGroup
    {
        /// <summary>
        /// Set after the first bulk load; once true, LoadParameters returns false and does nothing.
        /// </summary>
        protected bool itemsLoaded = false;
        private readonly IOpcGroup driveParameterGroup;
        private readonly IDriveParameterSource _driveSource;
        private bool _isLoading;

        public OpcParameterGroupAdapterACSX80(IOpcGroup driveParameterGroup, IDriveParameterSource driveSource)
        {
            this.driveParameterGroup = driveParameterGroup;
            _driveSource = driveSource;
        }
        public int Index => driveParameterGroup.GroupIndex;
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            private set
            {
                _isLoading = value;
            }
        }

        /// <summary>
        /// Display name taken from the OPC group name; assignments are ignored.
        /// </summary>
        public string Name
        {
            get => GetName(driveParameterGroup.Name);
            set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetName(string a)
        {
            // Keeps the trimmed text after the first colon, so "12: Speed" gives "Speed"; with no
            // colon, or a colon at position 0, the name is returned unchanged.
            int colonIndex = a.IndexOf(':');
            if (colonIndex > 0)
            {
                return a.Substring(colonIndex + 1).Trim();
            }
            return a;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterViewModel GetParameter(string driveAddr, int group, int index)
        {
            ParameterViewModel parameterViewModel = null;
            // Item key formatted from the drive address, group and index.
            string text = string.Format(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(86458), driveAddr, group, index);
            DataItem dataItem = (DataItem)driveParameterGroup.ItemGet(text);
            // Returns null when the group has no item for that key.
            if (dataItem != null)
            {
                OpcParameterAdapterACSX80 driveParameter = new OpcParameterAdapterACSX80(dataItem);
                parameterViewModel = new ParameterViewModelACSX80(_driveSource, driveParameter);
                // Subscribes and stores only when no equal view model is already listed; the newly
                // built instance is returned either way.
                if (!ParameterList.Contains(parameterViewModel))
                {
                    dataItem.Updated += parameterViewModel.ValueChanged;
                    dataItem.UpdatedAllProperties += parameterViewModel.DataItemChanged;
                    ParameterList.Add(parameterViewModel);
                }
            }

            return parameterViewModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LoadParameters(bool noUpdate = false)
        {
            if (!itemsLoaded)
            {
                IsLoading = true;
                OpcParameterSourceAdapterACSX80 paramSource = _driveSource as OpcParameterSourceAdapterACSX80;
                using (IEnumerator<IDataItem> enumerator = driveParameterGroup.Items.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        DataItem dataItem = (DataItem)enumerator.Current;
                        // Stops as soon as the source reports the drive disconnected; items added
                        // so far stay listed, and the load still counts as done.
                        if (paramSource != null && !paramSource.DriveConnected)
                        {
                            break;
                        }
                        OpcParameterAdapterACSX80 driveParameter = new OpcParameterAdapterACSX80(dataItem);
                        ParameterViewModel parameterViewModel = new ParameterViewModelACSX80(_driveSource, driveParameter);
                        bool contains = ParameterList.Contains(parameterViewModel);
                        if (contains)
                        {
                            continue;
                        }
                        // With noUpdate, parameters are listed without event subscriptions, so
                        // their values won't follow later item updates.
                        if (!noUpdate)
                        {
                            dataItem.Updated += parameterViewModel.ValueChanged;
                            dataItem.UpdatedAllProperties += parameterViewModel.DataItemChanged;
                        }
                        ParameterList.Add(parameterViewModel);
                    }
                }
                itemsLoaded = true;
                IsLoading = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as calling LoadParameters with its default, so event subscriptions are made.
        /// </summary>
        public bool LoadParametersSynch() => LoadParameters();
    }
}
