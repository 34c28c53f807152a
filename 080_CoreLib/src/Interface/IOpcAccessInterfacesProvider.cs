/*
 * Hands out the OPC DA item-management and synchronous IO interfaces.
 */
namespace Core.Lib.Interface {
    using OpcRcw.Da;

    public interface IOpcAccessInterfacesProvider {
        IOPCItemMgt GetOpcItemMgt();

        IOPCSyncIO GetOpcSyncIo();
    }
}
