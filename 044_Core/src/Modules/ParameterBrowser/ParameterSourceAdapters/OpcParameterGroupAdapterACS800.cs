/*
 * Exposes one OPC group of an ACS800 drive as a parameter group, building one view model per OPC
 * item. LoadParameters fills the inherited ParameterList once: it first batch-reads every item's
 * display format through GetDisplayFormats, then wraps each item in an adapter and a view model.
 * Each view model is subscribed to its item's Updated event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.ParameterBrowser.ViewModel;

namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    public class OpcParameterGroupAdapterACS800 : DriveParameterGroupBase, IDriveParameterGroup
    {
        #region fields

        /// <summary>
        /// Supplies the group index, the raw name, the item list and the batch reads used below.
        /// </summary>
        private readonly IOpcGroup _opcGroup;
        readonly IDriveParameterSource _driveParameterSource;
        private bool _isLoading;

        public OpcParameterGroupAdapterACS800(IOpcGroup opcGroup, IDriveParameterSource driveParameterSource)
        {
            _opcGroup = opcGroup;
            _driveParameterSource = driveParameterSource;
        }
        #endregion

        #region properties
        public int Index { get { return _opcGroup.GroupIndex; } }
        public bool IsLoading { get { return _isLoading; } private set { _isLoading = value; } }

        public string Name { get { return StripNumberFromHeader(_opcGroup.Name); } set { } }

        /// <summary>
        /// Keeps the text after the first colon, so "12: Speed ref" becomes "Speed ref"; a colon at
        /// position 0 or no colon returns the input unchanged.
        /// </summary>
        private string StripNumberFromHeader(string a)
        {
            var sIndex = a.IndexOf(':');
            return sIndex > 0 ? a.Substring(sIndex + 1).Trim() : a;
        }


        #endregion

        #region Methods

        /// <summary>
        /// Reads all formats in one call by appending ":DisplayFormat" to each address. Results are
        /// paired by position and used only when their count matches, and null results are skipped.
        /// A repeated address makes Add throw.
        /// </summary>
        private Dictionary<string, object> GetDisplayFormats(List<String> addresses)
        {
            var result = new Dictionary<string, object>();
            var paddresses = new string[addresses.Count];
            var i = 0;
            foreach (var addr in addresses) paddresses[i++] = addr + ":DisplayFormat";
            var results = _opcGroup.ReadValues(paddresses);

            if (results != null && addresses.Count == results.Length)
            {
                for (var i1 = 0; i1 < addresses.Count; i1++)
                {
                    if (results[i1] != null)
                    {
                        var key = addresses[i1];
                        var value = results[i1];
                        result.Add(key, value);
                    }
                }
            }

            return result;
        }
        public ParameterViewModel GetParameter(string driveAddr, int group, int index)
        {
            return null;
        }

        public bool LoadParameters(bool noUpdate = false)
        {
            // Loading happens once; later calls return false without reading again.
            if (ParameterList.Count > 0) return false;
            IsLoading = true;

            List<string> addresses = _opcGroup.Items.Select(item => item.OpcAddress).ToList();
            var startDt = DateTime.Now;
            var displayStyles = GetDisplayFormats(addresses);
            var delta = DateTime.Now.Subtract(startDt);

            using (var i = _opcGroup.Items.GetEnumerator())
                while (i.MoveNext())
                {
                    // The ushort cast below needs the read value to be a boxed ushort; items with
                    // no read format get 2.
                    var j = (DataItem)i.Current;
                    var parameter = new OpcParameterAdapterACS800(j);
                    if (displayStyles.ContainsKey(j.OpcAddress))
                        parameter.DisplayFormat = (ushort)displayStyles[j.OpcAddress];
                    else
                        parameter.DisplayFormat = 2;

                    var viewModel = new ParameterViewModelACS800(_driveParameterSource, parameter);
                    // Keeps the view model's value current as the OPC item updates.
                    j.Updated += viewModel.ValueChanged;
                    ParameterList.Add(viewModel);
                }

            IsLoading = false;
            return true;
        }

        public bool LoadParametersSynch()
        {
            return LoadParameters(false);
        }
        #endregion

    }

}
