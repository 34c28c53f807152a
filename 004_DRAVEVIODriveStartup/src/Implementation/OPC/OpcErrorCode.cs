namespace DRAVEVIO.DriveStartup.Implementation.OPC
{
    /// <summary>
    /// Error codes returned by OPC client driver.
    /// </summary>
    public enum OpcErrorCode : uint
    {
        /// <summary>
        /// The item to create was not registered by drive at the moment of request, but will be registered later
        /// </summary>
        DelayCreateItem = 4096,

        /// <summary>
        /// The RPC already got dissconnected from the OPC object.
        /// </summary>
        ObjectInvokedDisconnectedFromClients = 2147549448,

        /// <summary>
        /// RPC is unavailable.
        /// </summary>
        RPCConnectionUnavailable = 2147944122,

        /// <summary>
        /// OPC Client Driver has reached the maximum number of registered items.
        /// </summary>
        ExceptionWhileAdding = 0x8BAD0000,

        /// <summary>
        /// Item was filtered.
        /// </summary>
        ItemFiltered = 0x8BAD0001,

        /// <summary>
        /// The enum is uint because several codes exceed int.MaxValue. For example, 0x80004005 is
        /// the standard COM E_FAIL HRESULT.
        /// </summary>
        UnspecifiedError = 0x80004005
    }
}
