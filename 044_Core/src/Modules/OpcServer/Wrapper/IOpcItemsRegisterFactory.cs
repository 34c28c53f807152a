using OpcRcw.Da;

namespace Core.Modules.OpcServer.Wrapper {
    /// <summary>
    /// Interface for <see cref="IOpcItemsRegister"/> implementations factory.
    /// </summary>
    public interface IOpcItemsRegisterFactory {
        /// <summary>
        /// Create implementation of the <see cref="IOpcItemsRegister"/> interface.
        /// </summary>
        /// <param name="itemMgt"></param>
        /// <returns></returns>
        IOpcItemsRegister Create( IOPCItemMgt itemMgt );
    }
}
