using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.Views;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.UserAuthentication;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    /// <summary>
    /// Class for OfflineDriveParameterSource
    /// </summary>
    public class OfflineDriveParameterSourceX80 : AuthenticatedDriveParameterSourceBase, IDriveParameterSource, IAuthenticatedDriveParameterSource
    {
        private byte[] _checkSum;
        private bool _isMacroChangesDownloaded;
        private IOfflineDriveDescContext _offlineDriveDescContext;
        private bool _isdisposed;
        private ObservableCollection<IDriveParameterGroup> _groupList = new ObservableCollection<IDriveParameterGroup>();
        private List<OfflineUserParameterSet> _macroLists;
        private OfflineDriveX80 _driveContext;
        private ParameterBrowserView_V2 _parBrowserView;
        private event EventHandler<ConnectionChangedEventArgs> _connectionChanged;
        private event Action<MacroChangedEventArg> _macroChanged;

        /// <summary>
        /// Constructor for OfflineParameterSource
        /// </summary>
        /// <param name="drive"></param>
        /// <param name="parameterGroups"></param>
        public OfflineDriveParameterSourceX80(OfflineDriveX80 drive,
            List<IDriveParameterGroup> parameterGroups) : base(AuthenticationState.Authenticated)
        {
            // With a null drive the constructor returns at once, so the groups stay empty, no
            // parameter gets this source as parent, and calls that dereference the drive context
            // (dynamic sets, macro limit, fixed indexes) throw.
            if (drive == null)
                return;
            else
                _driveContext = drive;

            //on offline drive initailization , make macro change download as true
            _isMacroChangesDownloaded = true;

            // convert passed in list to an observable collection
            _groupList = new ObservableCollection<IDriveParameterGroup>(parameterGroups);


            //Added owner as Offline Source
            foreach (IDriveParameterGroup grp in parameterGroups)
            {
                // Every view model must point back to this source before the browser uses it;
                // groups added later through SetGroups do not get this treatment.
                foreach (ParameterViewModel pvm in grp.ParameterList)
                {
                    pvm.ParentParameterSource = this;
                }
            }

            CheckSum = null;
            _isdisposed = false;
        }

        /// <summary>
        /// Event to be raised when the drive is connected or disconnected.
        /// </summary>
        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged
        {
            add { _connectionChanged += value; }
            remove { _connectionChanged -= value; }
        }

        /// <summary>
        /// Event to be raised when macro changed
        /// </summary>
        public event Action<MacroChangedEventArg> MacroChanged
        {
            add { _macroChanged += value; }
            remove { _macroChanged  -= value; }
        }

        /// <summary>
        /// Propert for Checksum
        /// </summary>
        public byte[] CheckSum
        {
            get { return _checkSum; }
            set { _checkSum = value; }
        }

        /// <summary>
        /// Gets the drive properties.
        /// </summary>
        /// <value>
        /// The drive properties.
        /// </value>
        public DriveProperties DriveProperties => _driveContext.Properties;

        /// <summary>
        /// List of parameter groups.
        /// </summary>
        public ObservableCollection<IDriveParameterGroup> GroupList
        {
            get
            {
                if (_groupList != null)
                {
                    var count = _groupList.Count;
                }
                return _groupList;
            }
        }

        /// <summary>
        /// Propert for Is Macro changes downloaded form Server
        /// </summary>
        public bool IsMacroChangesDownloaded
        {
            get
            {
                return _isMacroChangesDownloaded;
            }
            set
            {
                // Setting this to true also clears IsDirty on every stored set; setting it to
                // false leaves the sets' flags as they are.
                _isMacroChangesDownloaded = value;
                if (_isMacroChangesDownloaded)
                {
                    _macroLists?.ForEach((m) =>
                    {
                        if (m != null)
                            m.IsDirty = false;
                    });
                }
            }
        }

        /// <summary>
        /// Gets the (Offline Drive info)
        /// </summary>
        /// <value>
        /// Offline Drivecontext
        /// </value>
        public virtual IOfflineDriveDescContext OfflineDriveDescContext
        {
            get 
            {
                // Created lazily so a default context exists even when none was injected; a later
                // set replaces it.
                if (_offlineDriveDescContext == null)
                    _offlineDriveDescContext = new OfflineDriveDescContext();
                return _offlineDriveDescContext; 
            }
            set { _offlineDriveDescContext = value; }
        }

        /// <summary>
        /// Gets the parameter set count.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public int ParameterSetCount => _macroLists?.Count ?? 0;

        /// <summary>
        /// Adds the parameter set.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public bool AddParameterSet(string name)
        {
            bool res = false;
            OfflineUserParameterSet mset = null;
            // A null or empty name is refused before the list is created, so a failed add on a new
            // source leaves the list null.
            if (_driveContext == null || string.IsNullOrEmpty(name))
                return false;
            if (_macroLists == null)
                _macroLists = new List<OfflineUserParameterSet>();
            //Check macro count with max limit
            if (_macroLists.Count < _driveContext.UserMacroLimit)
            {
                // Names are unique regardless of case ("Setup" and "SETUP" clash), matching the
                // case-insensitive lookups in GetParameterSet and DeleteParameterSet.
                foreach (OfflineUserParameterSet macro in _macroLists)
                {
                    if (string.Compare(macro.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        Logger.Instance.Error("");
                        return false;
                    }
                }
                OfflineUserParameterSet param = new OfflineUserParameterSet(name);
                // Indexes are one-based; the new set takes the lowest index not held by another
                // set, since MacroIndex values are not renumbered after a delete.
                int macroIndex = 1;
                while (_macroLists.Any(m => m.MacroIndex == macroIndex))
                    macroIndex++;
                param.MacroIndex = macroIndex;
                param.MacroUIIndex = _macroLists.Count + 1;
                mset = param;
                // The seed is the last entry of the drive's fixed macro indexes, or -1 if that
                // list is empty or missing.
                int macrobaseindex = FindDynamicMacroIndexBase();
                mset.SetDriveMacroIndexSeed(macrobaseindex);
                // A new set has not yet been sent anywhere, so it starts dirty; unlike
                // SetMacroDirtyFlag this does not raise MacroChanged or clear
                // IsMacroChangesDownloaded.
                mset.IsDirty = true;
                _macroLists.Add(mset);
                res = true;
            }
            else
            {
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Deletes all parameter set.
        /// </summary>
        /// <returns></returns>
        public bool DeleteAllParameterSet()
        {
            if (_macroLists != null)
            {
                // Returns false for both a null and an empty list, so true means at least one set
                // was actually removed.
                if (_macroLists.Count == 0)
                    return false;
                _macroLists.Clear();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes the parameter set.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public bool DeleteParameterSet(string name)
        {
            int index = -1;
            if (_driveContext != null && !string.IsNullOrEmpty(name) && (_macroLists != null) && (_macroLists.Count != 0))
            {
                // The loop does not stop at the match: the matching set and every set after it
                // have MacroUIIndex reduced by one. For UI indexes 1,2,3 and a delete of the
                // second, the last set moves from 3 to 2; the removed set is decremented too, but
                // it leaves the list anyway.
                for (int i = 0; i < _macroLists.Count; i++)
                {
                    // If names repeat, index keeps the last match, and sets between matches are
                    // decremented again.
                    if (string.Compare(_macroLists[i].Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        index = i;
                    }
                    if (index > -1)
                    {
                        OfflineUserParameterSet userPar = _macroLists[i];
                        userPar.MacroUIIndex = userPar.MacroUIIndex - 1;
                    }
                }
                if (index <= -1)
                    return false;
                // Only MacroUIIndex is shifted; MacroIndex keeps its value, so lookups by macro
                // index still find the remaining sets under their old numbers.
                _macroLists.RemoveAt(index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called when [disposing].
        /// </summary>
        public void Dispose()
        {
            if (!_isdisposed)
                _isdisposed = true;
        }

        /// <summary>
        /// Gets the parameter list.
        /// </summary>
        /// <param name="grp">The grp.</param>
        /// <returns></returns>
        public List<ParameterViewModel> GetAllDynamicParameterViewModel(IDriveParameterGroup grp)
        {
            List<ParameterViewModel> alldynamicParameters = new List<ParameterViewModel>();
            // The group's source parameter (the one flagged IsSource) decides which dynamic
            // variant applies; a group without one yields null.
            ParameterViewModel selectionBasedParameter = GetSourceParameter(grp);
            if (selectionBasedParameter != null)
            {
                double selectedValue = 0;
                selectedValue = GetParameterValue(selectionBasedParameter);
                List<ParameterViewModel> parameterlist = GetDynamicParameterSet(selectionBasedParameter.Group, selectedValue);
                if (parameterlist == null)
                    return null;
                // Variants selected by each parameter set's own source value are merged after the
                // drive's variants, with duplicates skipped. If the helper returned null the
                // drive's variants would be dropped too, but it always returns a list.
                List<ParameterViewModel> macroDynamicParameterlist = GetGroupMacroDynamicParameters(this, grp.Index);
                if (macroDynamicParameterlist != null)
                {
                    alldynamicParameters.AddRange(parameterlist);
                    macroDynamicParameterlist.ForEach(pvm =>
                    {
                        if (!alldynamicParameters.Contains(pvm))
                        {
                            alldynamicParameters.Add(pvm);
                        }
                    });
                }
            }
            // An empty result comes back as null, not as an empty list.
            return alldynamicParameters.Count > 0 ? alldynamicParameters : null;
        }

        /// <summary>
        /// Gets the parameter view model.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="index">The index.</param>
        /// <param name="forMacro">if set to <c>true</c> [for macro].</param>
        /// <param name="blockFromMacro">if set to <c>true</c> [block from macro].</param>
        /// <returns></returns>
        internal ParameterViewModel GetParameterViewModel(int group, int index, bool forMacro, out bool blockFromMacro)
        {
            blockFromMacro = false;
            foreach (IDriveParameterGroup dGroup in _groupList)
            {
                if (dGroup.Index == group)
                {
                    foreach (ParameterViewModel pVm in dGroup.ParameterList)
                    {
                        if (pVm.Index != index)
                        {
                            continue; 
                        }
                        // With forMacro the parameter is still returned; blockFromMacro only tells
                        // the caller that the drive blocks it from parameter sets.
                        if (forMacro && _driveContext.isParamMacroBlocked(group, index))
                        {
                            blockFromMacro = true;
                        }
                        return pVm;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the DynamicList.
        /// </summary>
        /// <param name="sourceParameter"></param>
        /// <param name="dynindex"></param>
        protected ParameterViewModel GetDynamicParameterViewModel(ParameterViewModel sourceParameter, int dynindex)
        {
            double selectedValue = 0;
            // String values are parsed with the current culture; anything else must be convertible
            // through IConvertible. A null value throws at GetType.
            if (sourceParameter.ValueAsObject is string)
                selectedValue = Convert.ToDouble((string)sourceParameter.ValueAsObject);
            else
            {
                string typeName = string.Empty;
                typeName = sourceParameter.ValueAsObject.GetType().Name;
                selectedValue = Convert.ToDouble(sourceParameter.ValueAsObject);
            }
            // Matches on Parameter.Index, not the view model's Index, as in
            // GetParameterViewModelDynamicGrp.
            return GetDynamicParameterSet(sourceParameter.Group, selectedValue)
                .Where(p => p.Parameter.Index == dynindex)
                .FirstOrDefault();
        }

        /// <summary>
        /// Gets the source parameter.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns></returns>
        protected ParameterViewModel GetSourceParameter(IDriveParameterGroup group)
        {
            return group.ParameterList.FirstOrDefault(p => p.Parameter.IsSource == true);
        }

        private int FindDynamicMacroIndexBase()
        {
            int baseIndex = -1;
            if (_driveContext == null)
                return - 1;

            try
            {
                int c = _driveContext.FixedMacroIndexes.Count;
                // The last fixed index is the base; an empty list throws inside the try and gives
                // -1 instead of an exception.
                baseIndex = _driveContext.FixedMacroIndexes[c-1];
            }
            catch (Exception e) 
            {
                Logger.Instance.Error("Error in finding fixed macro base index. " + e.Message);
                baseIndex = -1;
            }
            return baseIndex;
        }

        /// <summary>
        /// Refresh the existing view on drive mode change.
        /// </summary>
        private void RefreshExistingView()
        {
            // Throws if SetView has not been called first.
            _parBrowserView.RefreshView(true);
        }

        #region Public Methods
        /// <summary>
        /// Obtains all parameter sets.
        /// </summary>
        /// <returns></returns>
        public List<IUserParameterSet> GetAllParameterSets()
        {
            // A new list is returned on every call, so callers can change it without touching the
            // stored sets.
            List<IUserParameterSet> lst = new List<IUserParameterSet>();
            if (_macroLists != null)
            {
                _macroLists.ForEach(set =>
                {
                    lst.Add(set);
                });
            }
            return lst;
        }

        /// <summary>
        /// Gets the dynamic parameter set.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="selectedValue">The selected value.</param>
        public List<ParameterViewModel> GetDynamicParameterSet(int group, double selectedValue)
        {
            List<ParameterViewModel> lst = new List<ParameterViewModel>();
            // The final argument is always false here.
            List<OfflineDriveParameterViewModelX80> driveParameterVMList = _driveContext.GetParameterSet(group, selectedValue, false);
            if (driveParameterVMList == null)
            {
                return lst;
            }
            foreach (var par in driveParameterVMList)
            {
                lst.Add((ParameterViewModel)par);
            }
            return lst;
        }

        /// <summary>
        /// Gets the dynamic parameter view model.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public ParameterViewModel GetDynamicParameterViewModel(int group, int index)
        {
            return _driveContext.GetDynamicParameterViewModel(group, index);
        }

        /// <summary>
        /// Get Fixed MacroIndexes.
        /// </summary>
        /// <returns></returns>
        public List<int> GetFixedMacroIndexes()
        {
            return _driveContext.FixedMacroIndexes;
        }
        /// <summary>
        /// Gets the parameter list.
        /// </summary>
        /// <param name="src">The parameter source.</param>
        /// <param name="groupIndex">The group index.</param>
        /// <returns></returns>
        public List<ParameterViewModel> GetGroupMacroDynamicParameters(OfflineDriveParameterSourceX80 src, int groupIndex)
        {
            List<ParameterViewModel> dynamicParameters = new List<ParameterViewModel>();
            // GetMacroList returns null rather than an empty list, hence the null check.
            var macrolist = src.GetMacroList();
            if (macrolist != null && macrolist.Count > 0)
            {
                macrolist.ForEach(m =>
                {
                    // Sets that lack the group or its source parameter are skipped without error.
                    var grp = m.GetGroup(groupIndex);
                    if (grp == null)
                        return;
                    ParameterViewModel sourceParameter = GetSourceParameter(grp);
                    if (sourceParameter == null)
                        return;
                    double selectedValue = GetParameterValue(sourceParameter);
                    List<ParameterViewModel> parameterlist = GetDynamicParameterSet(sourceParameter.Group, selectedValue);
                    if (parameterlist == null)
                        return;
                    parameterlist.ForEach(pvm =>
                    {
                        if (pvm != null && !dynamicParameters.Contains(pvm))
                        {
                            dynamicParameters.Add(pvm);
                        }
                    });
                });
            }
            return dynamicParameters;
        }

        /// <summary>
        /// Gets the macro list.
        /// </summary>
        /// <returns></returns>
        public List<OfflineUserParameterSet> GetMacroList() { return (_macroLists == null || _macroLists.Count <= 0) ? null : _macroLists; }

        /// <summary>
        /// Gets the name of the parameter bit.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public List<string> GetParameterBitNames(int group, int index)
        {
            ParameterViewModel pVM = GetParameterViewModel(group, index);
            return pVM == null ? null : pVM.Parameter.BitNames;
        }

        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public string GetParameterName(int group, int index)
        {
            ParameterViewModel pVM = GetParameterViewModel(group, index);
            return pVM == null ? null : pVM.Name;
        }

        /// <summary>
        /// Gets the parameter set.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public IUserParameterSet GetParameterSet(string name)
        {
            // Returns null if no set has ever been added, because _macroLists is still null.
            if (_macroLists == null)
                return null;
            foreach (OfflineUserParameterSet pIterator in _macroLists)
            {
                if (string.Compare(pIterator.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return pIterator;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the parameter set.
        /// </summary>
        /// <param name="macro_index">The macro index.</param>
        /// <returns></returns>
        public IUserParameterSet GetParameterSet(int macro_index)
        {
            if (_macroLists == null)
                return null;
            return _macroLists.FirstOrDefault(m => m.MacroIndex == macro_index);
        }

        /// <summary>
        /// Gets the parameter of each parameter set by set name.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public Dictionary<string, ParameterViewModel> GetParameterSetMapValues(int group, int index)
        {
            var dict = new Dictionary<string, ParameterViewModel>();
            // With no set yet the map stays empty. The dictionary is keyed by set name, so two
            // sets with the same name would throw on Add. Only the first matching parameter in
            // each set is taken.
            _macroLists?.ForEach(set =>
            {
                var g = set.GetGroup(group);
                if (g == null || g.ParameterList == null)
                    return;
                foreach (var p in g.ParameterList)
                {
                    if (p.Index == index)
                    {
                        dict.Add(set.Name, p);
                        return;
                    }
                }
            });
            return dict;
        }

        /// <summary>
        /// Gets the parameter set values.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public List<ParameterViewModel> GetParameterSetValues(int group, int index)
        {
            return new List<ParameterViewModel>();
        }

        /// <summary>
        /// Gets the parameter view model.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public ParameterViewModel GetParameterViewModel(int group, int index)
        {
            foreach (IDriveParameterGroup dGroup in _groupList)
            {
                if (dGroup.Index == group)
                {
                    foreach (ParameterViewModel pVm in dGroup.ParameterList)
                    {
                        // Matches on the view model's Index; GetParameterViewModelDynamicGrp
                        // matches on Parameter.Index instead.
                        if (pVm.Index == index)
                            return pVm;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the parameter view model
        /// </summary>
        /// <param name="group"> Group index. . </param>
        /// <param name="index"> The index. </param>
        public ParameterViewModel GetParameterViewModelDynamicGrp(int group, int index)
        {
            foreach (IDriveParameterGroup dGroup in _groupList)
            {
                if (dGroup.Index == group)
                {
                    foreach (ParameterViewModel pVm in dGroup.ParameterList)
                    {
                        if (pVm.Parameter.Index == index)
                            return pVm;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get the parameter view model from a different device
        /// </summary>
        /// <param name="driveAddr"> Drive address </param>
        /// <param name="group"> Group index. . </param>
        /// <param name="index"> The index. </param>
        public ParameterViewModel GetParameterViewModelSingle(string driveAddr, int group, int index)
        {
            // The drive address is ignored; lookup is always in this source's own groups.
            return GetParameterViewModel(group, index);
        }

        /// <summary>
        /// Initializes the events.
        /// </summary>
        public void InitializeEvents()
        {
        }

        /// <summary>
        /// Check if the macro list is empty
        /// </summary>
        public bool IsMacroListEmpty()
        {
            if (ParameterSetCount > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check if the macro list reached its fixed count
        /// </summary>
        public bool IsMacroListFull()
        {
            // Throws if the drive context is null.
            if (ParameterSetCount < _driveContext.UserMacroLimit)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates new parameterViewModel from parameter source.
        /// </summary>
        /// <returns></returns>
        public ParameterViewModel NewParameterViewModel()
        {
            return new ParameterViewModelACSX80(this);
        }

        /// <summary>
        /// Creates new parameterViewModel from parameter source.
        /// </summary>
        /// <param name="driveParameter">The drive parameter.</param>
        /// <returns></returns>
        public ParameterViewModel NewParameterViewModel(IDriveParameter driveParameter)
        {
            return new ParameterViewModelACSX80(driveParameter);
        }

        /// <summary>
        /// Raises the connection event.d
        /// </summary>
        public void RaiseConnectionEvent(ConnectionChangedEventArgs e)
        {
            if (_connectionChanged != null)
                _connectionChanged.Raise(this, e);
        }

        /// <summary>
        /// Sets the group list.
        /// </summary>
        /// <param name="groupList">The group list.</param>
        public void SetGroups(IEnumerable<IDriveParameterGroup> groupList)
        {
            // Replaces the collection instead of changing it, so views bound to the old GroupList
            // instance see no change, and the new groups are not given this source as parent.
            _groupList = new ObservableCollection<IDriveParameterGroup>(groupList);
        }

        /// <summary>
        /// Get/Seta the MacroDirty Flag for a particular Macro
        /// </summary>
        /// <param name="parameterSetIndex">Macro index of the parameter set</param>
        /// <param name="isdirty">Dirty=1, Not Dirty=0</param>
        public bool SetMacroDirtyFlag(int parameterSetIndex, bool isdirty)
        {
            bool result = true;
            IUserParameterSet paramSetter = GetParameterSet(parameterSetIndex);
            if (paramSetter == null)
            {
                return false;
            }
            paramSetter.IsDirty = isdirty;
            // Only marking a set dirty raises MacroChanged and clears IsMacroChangesDownloaded;
            // clearing the flag raises nothing and changes nothing else.
            if (paramSetter.IsDirty)
            {
                _isMacroChangesDownloaded = false;
                OnMacroChanged(paramSetter.Name);
            }
            return result;
        }

        /// <summary>
        /// Sets the view.
        /// </summary>
        /// <param name="parBrowserView">The par browser view.</param>
        public  void SetView(ParameterBrowserView_V2 parBrowserView)
        {
            _parBrowserView = parBrowserView;
        }

        /// <summary>
        /// Updates the macro parameter raw valu for offine macro parameter sets in sync with online drive.
        /// </summary>
        public bool UpdateMacroParameterRawValue(string macroName, int macroIndex, IDriveParameter par)
        {
            if (string.IsNullOrEmpty(macroName))
            {
                return false;
            }
            if (par != null)
            {
                // With no set yet nothing is searched. Set names are compared here exactly, with
                // case, unlike the other name lookups.
                foreach (OfflineUserParameterSet set in _macroLists ?? Enumerable.Empty<OfflineUserParameterSet>())
                {
                    if (set.Name != macroName)
                        continue;
                    // A set that lacks the parameter's group or the parameter itself returns false
                    // and stops the search.
                    if (!(set.GetGroup(par.Group) is IDriveParameterGroup macroGroup))
                    {
                        return false;
                    }
                    int macroGroupIndex = -1;
                    for (int i = 0; i < macroGroup.ParameterList.Count; i++)
                    {
                        if (macroGroup.ParameterList[i].Parameter.Index == par.Index)
                        {
                            macroGroupIndex = i;
                            break;
                        }
                    }
                    if (macroGroupIndex < 0)
                    {
                        return false;
                    }
                    // The unit id is copied before the value so the value is handled under the
                    // drive's unit.
                    if (macroGroup.ParameterList[macroGroupIndex] is OfflineDriveParameterViewModelX80 objForUniid)
                    {
                        objForUniid.setUnidID(par.UnitId);
                    }
                    // Integer parameters arrive as scaled integers and are stored as decimals: raw
                    // 1234 with DisplayDecimals 2 becomes 12.34.
                    if (macroGroup.ParameterList[macroGroupIndex].Parameter.NativeDataType == ParameterNativeDataType.X80_Integer)
                    {
                        double val = Convert.ToInt64(par.RawValue);
                        val /= System.Math.Pow(10.0, macroGroup.ParameterList[macroGroupIndex].Parameter.DisplayDecimals);
                        macroGroup.ParameterList[macroGroupIndex].Parameter.RawValue = val;
                    }
                    else
                    {
                        // Other types keep their native type. An unsupported type is only logged
                        // and a failed conversion is caught, yet the parameter is still marked as
                        // no longer a dummy and the method returns true.
                        Type t = par.RawValue.GetType();
                        try
                        {
                            if (t == typeof(short))
                            {
                                macroGroup.ParameterList[macroGroupIndex].Parameter.RawValue = Convert.ToInt16(par.RawValue);
                            }
                            else if(t == typeof(ushort))
                            {
                                macroGroup.ParameterList[macroGroupIndex].Parameter.RawValue = Convert.ToUInt16(par.RawValue);
                            }
                            else if(t == typeof(uint))
                            {
                                macroGroup.ParameterList[macroGroupIndex].Parameter.RawValue = Convert.ToUInt32(par.RawValue);
                            }
                            else if (t == typeof(int))
                            {
                                macroGroup.ParameterList[macroGroupIndex].Parameter.RawValue = Convert.ToInt32(par.RawValue);
                            }
                            else if (t == typeof(float))
                            {
                                macroGroup.ParameterList[macroGroupIndex].Parameter.RawValue = Convert.ToSingle(par.RawValue);
                            }
                            else if (t == typeof(double))
                            {
                                macroGroup.ParameterList[macroGroupIndex].Parameter.RawValue = Convert.ToDouble(par.RawValue);
                            }
                            else if (t == typeof(string))
                            {
                                macroGroup.ParameterList[macroGroupIndex].Parameter.RawValue = Convert.ToString(par.RawValue);
                            }
                            else
                            {
                                Logger.Instance.Debug("");
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Error("" + ex.Message);
                        }
                    }

                    // Marks the entry as holding a real value from the drive.
                    macroGroup.ParameterList[macroGroupIndex].IsDummy = false;
                    break;
                }
                // Also true when no set has the given name, so true does not prove that a value
                // was written.
                return true;
            }
            return false;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Gets the dynamic parameter value
        /// </summary>
        /// <param name="pvm"></param>
        /// <returns></returns>
        protected double GetParameterValue(ParameterViewModel pvm)
        {
            double selectedValue = 0;
            if (pvm.Parameter.Value is string)
                selectedValue = Convert.ToDouble((string)pvm.Parameter.Value);
            else
            {
                string typeName = string.Empty;
                typeName = pvm.Parameter.Value.GetType().Name;
                selectedValue = Convert.ToDouble(pvm.Parameter.Value);
            }
            return selectedValue;
        }
        #endregion

        protected void OnMacroChanged(string macroname)
        {
            MacroChangedEventArg marcoargs;
            // Raised synchronously on the caller's thread, with only the set name.
            if (_macroChanged != null)
            {
                marcoargs = new MacroChangedEventArg(macroname);
                _macroChanged(marcoargs);
            }
        }
    }
}
