/*
 * Presents a group of data items as a drive parameter group for the parameter browser, exposing
 * the group's number and name. Loading walks the group's items once, wrapping each in a parameter
 * adapter and a view model that is appended to the inherited ParameterList and subscribed to the
 * item's update events, so later value changes reach the view model.
 */
using System;
using System.Collections.Generic;

using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.ParameterBrowser.ViewModel;

namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    public class GarrotroParameterGroupAdapter : DriveParameterGroupBase, IDriveParameterGroup
    {
        private readonly IDriveParameterSource _driveParameterSource;
        private readonly GarrotroGroup _driveParameterGroup;
        private bool _isLoading;

        public GarrotroParameterGroupAdapter(GarrotroGroup groupAdaptee, IDriveParameterSource driveParameterSource)
        {
            _driveParameterGroup = groupAdaptee;
            _driveParameterSource = driveParameterSource;
        }
        public int Index => _driveParameterGroup.GroupNumber;

        public bool IsLoading {
            get
            {
                return _isLoading;  
            }
            private set
            {
                _isLoading = value;
            }

        }

        public string Name { get => _driveParameterGroup.Name; set { } }

        public ParameterViewModel GetParameter(string driveAddr, int group, int index)
        {
            return null;
        }

        public bool LoadParameters(bool noUpdate = false)
        {
            // A non-empty list means the group was already loaded; returning false here stops
            // items from being added and subscribed a second time.
            if (this.ParameterList.Count > 0)
            {
                return false;
            }
            IsLoading = true;

            using (IEnumerator<IDataItem> itor = _driveParameterGroup.Items.GetEnumerator())
            {
                while (itor.MoveNext())
                {
                    // The cast assumes every item in the group is a DataItem; any other IDataItem
                    // throws InvalidCastException.
                    DataItem item = (DataItem)itor.Current;

                    var opcParameterAdapter = new GarrotroParameterAdapter(item);

                    var parameter = new ParameterViewModelACSX80((_driveParameterSource), opcParameterAdapter);

                    ParameterList.Add(parameter);
                    item.Updated += parameter.ValueChanged;
                    item.UpdatedAllProperties += parameter.DataItemChanged;
                }
            }
            IsLoading = false;

            return true;
        }

        /// <summary>
        /// Runs the same loop as LoadParameters, with noUpdate left false.
        /// </summary>
        public bool LoadParametersSynch()
        {
            return LoadParameters();
        }
    }
}
