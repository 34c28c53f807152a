/*
 * OPC-based server contract that browses the children and leaves of groups, reads item properties
 * and reads values by address in a given variant format. It writes values either plainly or
 * value-only, and both write forms return an int.
 */
namespace Core.Lib.Interface {
    using System.Collections.Generic;

    using OpcRcw.Da;

    public interface IOpcServer : IServer, IRadiusAuthenticatedServer {
        IOpcAccessInterfacesProvider CommonGroupProvider { get; }

        IList<IOpcGroup> GetChildren(IOpcGroup opcGroup);

        object[] GetItemProperties(string opcAddress);

        IDataItem GetLeaf(string opcAddress);

        IList<IDataItem> GetLeafs(IOpcGroup opcGroup);

        void LoadParameterItemValues(IDataItem item);

        object ReadValue(string opcAddress, OPC_COM_VARENUM format);

        int WriteValue(string opcAddress, object value);

        int WriteValueOnly(string opcAddress, object value);
    }
}
