namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    /// Text patterns of the drive connectivity API.
    /// </summary>
    public static class Constants
    {
        public static class Formats
        {
            /// <summary>The fault code as four hex digits.</summary>
            public const string HexNumnerStringFormat = "X4";

            /// <summary>Type, state, description, time.</summary>
            public const string FaltInfoDescriptionStringFormat = "{0} {1}: {2} ({3})";

            /// <summary>Type, state, description, hex code, time.</summary>
            public const string FaltInfoCodeStringFormat = "{0} {1}: {2} [{3}] ({4})";
        }

        /// <summary>Tells a full OPC address from a drive address.</summary>
        public const string OPC_ADDRESS_SEPARATOR = "://";

        /// <summary>The suffix of a version address that holds the license deciding its display format.</summary>
        public const string FdLicense = ".FdLicense";

        // Messages, translated before they are shown ({0}, {1}: value and address; {0}: operation).
        public const string CannotConnectToDrive = "No drive could be connected.";
        public const string TheConnectionToTheDeviceHaveBeenInterrupted = "The connection to the device has been interrupted.";
        public const string CannotWriteTheValueTheParameterIsNotAvailable = "The value {0} cannot be written: the parameter {1} is not available.";
        public const string CantPerformOperationBoardNotOpened = "The operation cannot be performed: the board is not opened.";
        public const string CantPerformOperationOnChannel = "The operation {0} cannot be performed on the channel.";
    }

    /// <summary>
    /// Builds an object and hands it to an action that fills it in.
    /// </summary>
    public static class SupplyExtensions
    {
        public static T Supply<T>(this T target, System.Action<T> supply)
        {
            supply(target);
            return target;
        }
    }
}
