using OpcRcw.Da;

namespace Core.Lib.Interface
{
    /// <summary>
    /// Holds an OPC group; call Initialize before use and Clear to release it.
    /// </summary>
    public interface ICommonGroupContainer: IOpcAccessInterfacesProvider
    {
        bool IsInitialized { get; }
        /// <summary>
        /// Method to dispose the object.
        /// </summary>
        void Clear();

        void Initialize();
    }
}
