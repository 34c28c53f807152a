/*
 * Registers OPCITEMDEF arrays with a server group and exposes the server handles and per-item
 * error codes that come back; Unregister removes them again.
 */
using Core.Lib.Interface;
using OpcRcw.Da;

namespace Core.Modules.OpcServer.Wrapper {
    /// <summary>
    /// Represents a collection of items fro to read / write.
    /// </summary>
    public interface IOpcItemsRegister {
        int[] Errors { get; }       
        bool IsInitialized { get; }
        int[] ServerHandles { get; }

        bool Register( OPCITEMDEF[] items );
        bool Unregister();

        /// <summary>
        /// The three builders differ in taking one or many addresses, with either one shared format
        /// or one format per address; firstClientHandle defaults to zero.
        /// </summary>
        OPCITEMDEF[] CreateOpcItemDefs( string opcAddress, bool active, OPC_COM_VARENUM format, int firstClientHandle = 0 );
        OPCITEMDEF[] CreateOpcItemDefs( string[] opcAddresses, bool active, OPC_COM_VARENUM format, int firstClientHandle = 0 );
        OPCITEMDEF[] CreateOpcItemDefs( string[] opcAddresses, OPC_COM_VARENUM[] formats, bool active, int firstClientHandle = 0 );
    }
}
