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
