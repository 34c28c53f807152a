namespace Core.Common
{
    /// <summary>
    /// Drive configuration item types of the communication adapters; a drive behind an adapter of
    /// such a type has the item in its configuration (DriveAdapterContainer.ItemExist).
    /// </summary>
    internal static class CommunicationAdapterType
    {
        public const string COMDTW = "COMDTW";
    }
}
