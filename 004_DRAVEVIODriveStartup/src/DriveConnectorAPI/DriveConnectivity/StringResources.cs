namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    /// <summary>
    /// Text patterns of drive addresses.
    /// </summary>
    internal static class StringResources
    {
        /// <summary>Channel, node.</summary>
        public const string BoardIdentifier = "{0}/{1}";

        /// <summary>Board, relative address.</summary>
        public const string DriveAddressString = "{0}.{1}";

        public const string StringIsNotValidAddress = " is not a valid address.";
    }

    public static partial class AddressParser
    {
        /// <summary>Board, info number.</summary>
        private const string InfoStart = "{0}.{1}";
    }
}
