/*
 * Gathers the texts of the start-up wizard's drive connection as const strings in several
 * namespaces: display format captions, message templates with {0}-style placeholders, translation
 * keys and event logger signal names. GetString looks keys up through Translator.Translate, and
 * ThrowHelper formats a message and throws. Several classes share the names Resources and Strings
 * in different namespaces, so which one a caller gets depends on its namespace and using
 * directives.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Resources
{
    /// <summary>
    /// Texts of the start-up wizard's drive connection: display format names, messages.
    /// </summary>
    internal static class Resources
    {
        public const string DisplayFormatEnum_Int = "Integer";
        public const string DisplayFormatEnum_Int16 = "16-bit integer";
        public const string DisplayFormatEnum_Int32 = "32-bit integer";
        public const string DisplayFormatEnum_Int64 = "64-bit integer";
        public const string DisplayFormatEnum_UInt = "Unsigned integer";
        public const string DisplayFormatEnum_UInt16 = "16-bit unsigned integer";
        public const string DisplayFormatEnum_UInt32 = "32-bit unsigned integer";
        public const string DisplayFormatEnum_UInt64 = "64-bit unsigned integer";
        public const string DisplayFormatEnum_Decimal = "Decimal";
        public const string DisplayFormatEnum_Double = "Double";
        public const string DisplayFormatEnum_Float = "Float";
        public const string DisplayFormatEnum_Bool = "Boolean";
        public const string DisplayFormatEnum_String = "Text";
        /// <summary>
        /// The date captions spell the field order; for example, DD.MM.YY is day, month, year. They
        /// are captions only and parse nothing.
        /// </summary>
        public const string DisplayFormatEnum_DDMMYY = "DD.MM.YY";
        public const string DisplayFormatEnum_MMDDYY = "MM/DD/YY";
        public const string DisplayFormatEnum_YYMMDD = "YY-MM-DD";
        public const string DisplayFormatEnum_MIN_SEC_MSEC = "min:s.ms";
        public const string DisplayFormatEnum_HOUR_MIN_SEC = "h:min:s";
        public const string DisplayFormatEnum_HOUR_MIN = "h:min";
        public const string DisplayFormatEnum_DayDateTime = "Day, date and time";
        public const string DisplayFormatEnum_DayDateTimeTz = "Day, date, time and time zone";
        public const string DisplayFormatEnum_DDMMMYYThhmmsszzzz = "DD MMM YY hh:mm:ss zzzz";
        public const string DisplayFormatEnum_VersionNumberHex = "Version (hexadecimal)";
        public const string DisplayFormatEnum_VersionNumberBCD = "Version (BCD)";
        public const string DisplayFormatEnum_Hex = "Hexadecimal";
        public const string DisplayFormatEnum_BitString = "Bits";
        /// <summary>
        /// A template: callers fill {0} with the board platform through string.Format.
        /// </summary>
        public const string GetDisplayDataTypeResolver_NotSupportedAttributeType = "The board platform {0} has no display data type resolver.";

        /// <summary>Marks a parameter text whose unit follows its name in square brackets.</summary>
        public const string HashTagBraceHashTag = "[";

        public const string FAILED_TO_WRITE_DRIVE_LOCALE = "FAILED_TO_WRITE_DRIVE_LOCALE";

        /// <summary>
        /// Returns whatever Translator.Translate gives for the key; nothing here checks the key
        /// against the constants of this class.
        /// </summary>
        public static string GetString(string key) => Translator.Translate(key);
    }

    internal static class Strings
    {
        public const string Unknown = "Unknown";
        public const string UnknownDeviceCannotBeRecognizedWrongDevice = "The device {0} cannot be recognized.";
    }

    namespace Properties
    {
        /// <summary>
        /// A third class named Resources, nested so that its full name is
        /// DRAVEVIO.DriveStartup.Resources.Properties.Resources. Its format joins board, logger
        /// index and signal position: "Board1", 2 and 3 give "Board1DataLogger2.Signal3".
        /// </summary>
        internal static class Resources
        {
            /// <summary>A monitor logger signal: board, logger index, signal position.</summary>
            public const string MonitoringSignalAddressFormat = "{0}DataLogger{1}.Signal{2}";
        }
    }
}

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    /// <summary>
    /// Its format puts the board type in parentheses after the name: "Ch1" and "X" give "Ch1 (X)".
    /// </summary>
    internal static class Strings
    {
        /// <summary>A channel as lists show it: its name and its board type.</summary>
        public const string ChannelEntryFormat = "{0} ({1})";
    }

    internal static class ThrowHelper
    {
        /// <summary>
        /// Never returns normally, but the compiler cannot see that, so callers still need their
        /// own return or throw after the call.
        /// </summary>
        public static void ThrowInvalidOperationException(string format, object argument)
        {
            // Only {0} is supplied, so a format with {1} or higher makes string.Format throw
            // FormatException before the InvalidOperationException is built.
            throw new System.InvalidOperationException(string.Format(format, argument));
        }
    }

    internal static class ResourceUtils
    {
        /// <summary>
        /// Fill {0} with the node and {1} with the channel, in that order.
        /// </summary>
        public const string DEBUG_RETRIEVED_FAULT_LOGGER = "The fault logger of node {0}, channel {1} is taken from the cache.";
    }

    namespace Properties
    {
        internal static class Resources
        {
            public const string DisplayValue_UnknownDataTypeOnDecode = "The display format {0} has no display data type.";
            public const string DisplayValue_UnknownDataTypeOnConvert = "The value cannot be converted to the display format {0}.";
            public const string Global_distinction_true = "True";
            public const string Global_distinction_false = "False";
            /// <summary>
            /// Prefixes 0x to digits the caller has already formatted: "1A" gives "0x1A", and the
            /// case and width of the digits come from the caller.
            /// </summary>
            public const string HexFormat_LeadingZero = "0x{0}";
        }
    }

    namespace Drive.FaultsAndEvents.Events
    {
        /// <summary>The signals of one event logger entry, as the drive names them.</summary>
        internal static class EventLoggerSignalNames
        {
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Type = "Type";
            public const string TargetState = "TargetState";
            public const string TexId = "TexId";
            public const string CodeSrc = "CodeSrc";
            public const string CodeX2 = "CodeX2";
            public const string FbCodeSrc = "FbCodeSrc";
            public const string FbCodeX1 = "FbCodeX1";
            public const string FbCodeX2 = "FbCodeX2";
            public const string AuxCodeSrc = "AuxCodeSrc";
            public const string AuxCodeX1 = "AuxCodeX1";
            public const string AuxCodeX2 = "AuxCodeX2";
        }
    }
}

namespace DRAVEVIO.DriveStartup.Utils.Resources
{
    internal static class StringResources
    {
        /// <summary>
        /// {0} takes the channel and {1} the reason text.
        /// </summary>
        public const string ExceptionListDriveLanguagesForChannel = "The drive languages of the channel {0} could not be listed: {1}";
    }
}
