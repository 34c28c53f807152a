// The strings the code reads as FirmwareManager.Resources.MessageWindowStrings, in the form of the resource designer; the texts stand in MessageWindowStrings.resx.
namespace FirmwareManager.Resources
{
    /// <summary>
    /// Another independent accessor class: its ResourceManager and Culture are not shared with the
    /// other resource classes of this assembly.
    /// </summary>
    internal class MessageWindowStrings
    {
        /// <summary>
        /// Filled on the first read of ResourceManager and reused afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("FirmwareManager.Resources.MessageWindowStrings", typeof(MessageWindowStrings).Assembly));

        /// <summary>
        /// With Culture left null, lookups follow the thread's CurrentUICulture at the moment of
        /// each read.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// The property name is the key; a renamed property without a renamed resource entry reads
        /// as null.
        /// </summary>
        internal static string LP_PARAMETER_RESTORE_ABORTED_PARAMETERS_NOT_RESTORED => ResourceManager.GetString(nameof(LP_PARAMETER_RESTORE_ABORTED_PARAMETERS_NOT_RESTORED), Culture);
        internal static string LP_UPLOAD_ABORTED_NO_PARAMETERS_SAVED => ResourceManager.GetString(nameof(LP_UPLOAD_ABORTED_NO_PARAMETERS_SAVED), Culture);
        internal static string LP_UPLOAD_ABORTED_PROCEDURE_CANCELLED => ResourceManager.GetString(nameof(LP_UPLOAD_ABORTED_PROCEDURE_CANCELLED), Culture);
        internal static string LP_UPLOAD_ABORTED_TITLE => ResourceManager.GetString(nameof(LP_UPLOAD_ABORTED_TITLE), Culture);
        /// <summary>
        /// The _TEXT and _TITLE entries are separate keys, each looked up on its own.
        /// </summary>
        internal static string STATION_CORRECTLY_UPLOADED_TEXT => ResourceManager.GetString(nameof(STATION_CORRECTLY_UPLOADED_TEXT), Culture);
        internal static string STATION_CORRECTLY_UPLOADED_TITLE => ResourceManager.GetString(nameof(STATION_CORRECTLY_UPLOADED_TITLE), Culture);
        internal static string STATION_NOT_RESPONDING_TEXT => ResourceManager.GetString(nameof(STATION_NOT_RESPONDING_TEXT), Culture);
        /// <summary>
        /// Each get costs one GetString call, so callers that show a text twice also read it twice.
        /// </summary>
        internal static string STATION_OPERATION_ABORTED_TEXT => ResourceManager.GetString(nameof(STATION_OPERATION_ABORTED_TEXT), Culture);
    }
}
