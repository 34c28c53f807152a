/*
 * Wraps a core drive parameter group for add-ins. Index, IsLoading, Name and the load methods read
 * through to the core object on every access, so values are never cached here. Parameters leave
 * the core only after an explicit cast to ExternalParameterViewModelProxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalApi.Interfaces;

namespace ExternalApi.Proxies.External
{
    internal class ExternalDriveParameterGroupProxy : IDriveParameterGroup
    {
        // Fields
        private Core.Lib.Interface.IDriveParameterGroup m_InternalDriveParameterGroup;

        // Constructor
        public ExternalDriveParameterGroupProxy(Core.Lib.Interface.IDriveParameterGroup internalDriveParameterGroup)
        {
            m_InternalDriveParameterGroup = internalDriveParameterGroup;
        }

        public int Index => m_InternalDriveParameterGroup.Index;

        public bool IsLoading => m_InternalDriveParameterGroup.IsLoading;

        public string Name => m_InternalDriveParameterGroup.Name;

        /// <summary>
        /// Builds a new list on each read, so changes to the returned list do not reach the core
        /// group. A null group or a null core list gives null, not an empty list.
        /// </summary>
        public List<IParameterViewModel> ParameterList => 
            m_InternalDriveParameterGroup?.ParameterList == null ? null : new List<IParameterViewModel>(m_InternalDriveParameterGroup.ParameterList.Select(x => (ExternalParameterViewModelProxy)x));

        public IParameterViewModel GetParameter(string driveAddr, int group, int index)
        {
            return (ExternalParameterViewModelProxy)m_InternalDriveParameterGroup.GetParameter(driveAddr, group, index);
        }

        /// <summary>
        /// The default of false is applied at the external call site and then passed on.
        /// </summary>
        public bool LoadParameters(bool noUpdate = false)
        {
            return m_InternalDriveParameterGroup.LoadParameters(noUpdate);
        }

        public bool LoadParametersSynch()
        {
            return m_InternalDriveParameterGroup.LoadParametersSynch();
        }
    }
}
