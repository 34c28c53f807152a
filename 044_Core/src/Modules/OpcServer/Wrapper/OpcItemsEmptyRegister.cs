/*
 * Stands in as an item register that holds nothing. Every item-definition builder returns an empty
 * array, and both handle/error arrays are empty. It always reports itself as uninitialized, and
 * Register and Unregister return false without acting.
 */
namespace Core.Modules.OpcServer.Wrapper
{
    internal class OpcItemsEmptyRegister : IOpcItemsRegister
    {
        public int[] Errors => System.Array.Empty<int>();
        public bool IsInitialized => false;
        public int[] ServerHandles => System.Array.Empty<int>();

        public OpcRcw.Da.OPCITEMDEF[] CreateOpcItemDefs(string opcAddress, bool active, Lib.Interface.OPC_COM_VARENUM format, int firstClientHandle = 0)
        {
            return System.Array.Empty<OpcRcw.Da.OPCITEMDEF>();
        }

        public OpcRcw.Da.OPCITEMDEF[] CreateOpcItemDefs(string[] opcAddresses, bool active, Lib.Interface.OPC_COM_VARENUM format, int firstClientHandle = 0)
        {
            return System.Array.Empty<OpcRcw.Da.OPCITEMDEF>();
        }
        public OpcRcw.Da.OPCITEMDEF[] CreateOpcItemDefs(string[] opcAddresses, Lib.Interface.OPC_COM_VARENUM[] formats, bool active, int firstClientHandle = 0)
        {
            return System.Array.Empty<OpcRcw.Da.OPCITEMDEF>();
        }

        /// <summary>
        /// The items passed in are ignored, and the false result signals that nothing was
        /// registered.
        /// </summary>
        public bool Register(OpcRcw.Da.OPCITEMDEF[] items)
        {
            return false;
        }

        public bool Unregister()
        {
            return false;
        }

    }
}
