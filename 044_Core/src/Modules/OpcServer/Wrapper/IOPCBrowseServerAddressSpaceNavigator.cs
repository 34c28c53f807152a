/*
 * Moves through an OPC DA server's browse address space. Initialize takes the COM browser, and
 * NavigateTo and GoToRootFrom move relative to an IOpcGroup.
 */
using Core.Lib.Interface;
using System.Collections.Generic;

namespace Core.Modules.OpcServer.Wrapper
{
    public interface IOPCBrowseServerAddressSpaceNavigator 
    {
        bool IsInitialized { get; }
        void Initialize(OpcRcw.Da.IOPCBrowseServerAddressSpace browser);
        bool NavigateTo(IOpcGroup parent);
        bool GoToRootFrom(IOpcGroup parent);
        /// <summary>
        /// The branch and leaf lists, and the item ID lookup, all work from the current browse
        /// position.
        /// </summary>
        IList<string> GetBranchesNames();
        string GetItemId(string name);
        IList<string> GetLeavesNames();
    }
}
