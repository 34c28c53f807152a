using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    /// <summary>
    /// Holds one user-defined parameter set for offline work. Groups are matched by their Index
    /// value, not by their position in the list.
    /// </summary>
    public class OfflineUserParameterSet : IUserParameterSet
    {
        #region Properties

        private bool _isDirty = false;
        private int _driveMacroIndexBase = -1;
        private List<IDriveParameterGroup> _groups = null;
        private int _macroIndex = -1;
        private string _name;
        private int _macroUIIndex;

        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        public int MacroIndex
        {
            get { return _macroIndex; }
            set { _macroIndex = value; }
        }

		public int MacroUIIndex
		{
			get { return _macroUIIndex; }
			set { _macroUIIndex = value; }
		}

		public string Name
        {
            get { return _name; }
            set { _name = value;}
        }

        public string NameWithMacroIndex
        {
            get
            {
                string indexStr;
                // Whether the suffix appears depends on MacroIndex, but the number shown comes
                // from MacroUIIndex.
                if (MacroIndex >= 0)
                {
                    // The shown number is the UI index shifted by the seed, e.g. MacroUIIndex 2
                    // with seed 1 gives "[3]". Until SetDriveMacroIndexSeed is called the seed is
                    // -1, so UI index 0 shows "[-1]".
                    indexStr = "[" + (MacroUIIndex + _driveMacroIndexBase).ToString() + "]";
                }
                else
                {
                    indexStr = string.Empty;
                }

                // The "*" prefix marks unsaved changes. The index suffix always goes after the
                // name.
                return (IsDirty) ? "*" + _name + indexStr : _name + indexStr;
            }
        }

        internal OfflineUserParameterSet(string macroName)
        {
            _groups = new List<IDriveParameterGroup>();
            _isDirty = false;
            _driveMacroIndexBase = -1;
            _name = string.Empty;
            _macroIndex = -1;

            Name = macroName;
        }
        #endregion

        #region Method
        /// <summary>
        /// Add a parameter group to this user parameter set
        /// </summary>
        /// <param name="group">The parameter group to add </param>
        /// <returns> Whether the addition was successful</returns>
        public bool AddGroup(IDriveParameterGroup group)
        {
			// The constructor always creates the list, so this only guards against later changes
			// to that field.
			if (_groups == null) return false;
            _groups.Add(group);
            return true;
        }

        /// <summary>
        /// Add a parameter based on its view model to a particular parameter group
        /// identified by group index
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="pvm"></param>
        /// <returns></returns>
        public bool AddParamter(int groupIndex, ParameterViewModel pvm)
        {
            if (_groups == null)
            {
                return false;
            }
            IDriveParameterGroup grp = GetGroup(groupIndex);

            if(grp == null)
            {
                return false;
            }

            // Only a positive macro index is stamped onto the parameter. Zero or a negative index
            // leaves the parameter's set index unchanged and logs an error, but the parameter is
            // still added.
            if (_macroIndex > 0)
            {
                // Set the parameter set index of the drive parameter to the macro index of this set
                pvm.Parameter.ParameterSetIndex = _macroIndex;
            }
            else
            {
                Logger.Instance.Error("This group index should always be available");
            }

            grp.ParameterList.Add(pvm);
            return true;
        }

        /// <summary>
        /// Get a list of drive parameter groups available in this parameter set
        /// </summary>
        /// <returns></returns>
        public List<IDriveParameterGroup> GetAllGroups()
        {
            // Returns the internal list itself, so changes made by the caller change this set.
            return _groups;
        }

        /// <summary>
        /// Returns a drive parameter group described by the group index value
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <returns></returns>
        public IDriveParameterGroup GetGroup(int groupIndex)
        {
            // If several groups share an index, the first one wins. Returns null when no group
            // matches.
            return ((_groups != null) ? _groups.FirstOrDefault(o => o.Index == groupIndex) : null);
        }

        /// <summary>
        /// Returns all parameter view models in a list
        /// </summary>
        /// <returns></returns>
        public List<ParameterViewModel> GetParameters()
        {
            List<ParameterViewModel> ret = new List<ParameterViewModel>();
            // Builds a new flat list in group order, then parameter order. The view models
            // themselves are shared, not copied.
            foreach (var group in _groups)
            {
                foreach (var param in group.ParameterList)
                {
                    ret.Add(param);
                }

            }

            return ret;
        }

        /// <summary>
        /// Removes a parameter group specified by the group index
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <returns></returns>
        public bool RemoveGroup(int groupIndex)
        {
            if(_groups == null)
            {
                return false;
            }
            // The loop returns right after Remove, so the enumerator never advances over the
            // modified list. Only the first group with a matching index is removed.
            foreach (var item in _groups)
            {
                if(item.Index == groupIndex)
                {
                    _groups.Remove(item);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes a parameter specified by the group index and parameter index
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="parameterIndex"></param>
        /// <returns></returns>
        public bool RemoveParameter(int groupIndex, int parameterIndex)
        {
            if (_groups == null)
            {
                return false;
            }
            foreach (var group in _groups)
            {
                if (group.Index == groupIndex)
                {
                    // The loop returns right after Remove, so the modified list is never
                    // enumerated again. Only the first matching parameter in the first matching
                    // group is removed.
                    foreach (var param in group.ParameterList)
                    {
                        if (param.Index == parameterIndex)
                        {
                            group.ParameterList.Remove(param);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
		
		/// <summary>
		/// Sets the offset that NameWithMacroIndex adds to MacroUIIndex.
		/// </summary>
		public void SetDriveMacroIndexSeed(int baseIndex)
		{
            _driveMacroIndexBase = baseIndex;
		}
        #endregion Method

    }
}
