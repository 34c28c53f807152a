using Core.Lib.Interface;
using System.Linq;

namespace Core.Modules.OpcServer.Wrapper {
    /// <summary>
    /// Used to create driver item groups.
    /// </summary>
    public interface IOpcDriveFactory {       
        /// <summary>
        /// Initialize must be called with the server before Create is used.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Initializes then internal structures for reading from the server.
        /// </summary>
        void Initialize( IOpcServer server );

        /// <summary>
        /// Creates a driver item group.
        /// </summary>
        /// <param name="opcGroup">The drive group.</param>
        /// <returns>The group.</returns>
        IOpcDrive Create( IOpcGroup opcGroup );        
    }
}
