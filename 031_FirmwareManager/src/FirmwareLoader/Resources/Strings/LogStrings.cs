// The strings the code reads as FirmwareManager.FirmwareLoader.Resources.Strings.LogStrings, in the form of the resource designer; the texts stand in LogStrings.resx.
namespace FirmwareManager.FirmwareLoader.Resources.Strings
{
    internal class LogStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("FirmwareManager.FirmwareLoader.Resources.Strings.LogStrings", typeof(LogStrings).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AssociatedEventName_Connected => ResourceManager.GetString(nameof(AssociatedEventName_Connected), Culture);
    }
}
