/*
 * Holds the module's fixed texts as compile-time constants: most are underscore-joined keys, a few
 * are plain words, and one is a format pattern.
 */
namespace DCS880_Assistant.Properties
{
    /// <summary>
    /// The module's texts and translation keys (the keys as the module's other version names them).
    /// </summary>
    internal static class Strings
    {
        internal const string DCS880 = "DCS880_AssistantModule";
        internal const string TipBase = "Module_Name";
        internal const string MenuDescription = "Page_32x32_1.png";
        internal const string DriveNotConnected = "Unable_to_prepare_module_device_correction";
        internal const string DriveNotFound = "Unable_to_prepare_module_MU_Assistant";
        internal const string ErrorConnectionString = "Drive_is_not_connected";
        internal const string UnaryStateOpen = "Open";
        internal const string UnaryStateClosed = "Closed";
        /// <summary>
        /// The {0} placeholder takes the rejected value; formatting it with 5 gives "Unexpected
        /// value: 5".
        /// </summary>
        internal const string ConverterValueError = "Unexpected value: {0}";
        internal const string InvalidParameterFormat = "Invalid parameter format";
    }
}
