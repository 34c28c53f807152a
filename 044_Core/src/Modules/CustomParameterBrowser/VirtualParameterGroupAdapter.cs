/*
 * Fills the IDriveParameterGroup contract with fixed results: it never reports loading, both load
 * methods return false, and every parameter lookup returns null, so the group only carries a name.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser;
using System;

namespace Core.Modules.CustomParameterBrowser
{
    public class VirtualParameterGroupAdapter : DriveParameterGroupBase, IDriveParameterGroup
    {
        public int Index { get; private set; }

        public bool IsLoading => false;

        public string Name { get; set; }

        public ParameterViewModel GetParameter(string driveAddr, int group, int index)
        {
            return null;
        }

        public bool LoadParameters(bool noUpdate = false) => false;

        public bool LoadParametersSynch() => false;
    }
}
