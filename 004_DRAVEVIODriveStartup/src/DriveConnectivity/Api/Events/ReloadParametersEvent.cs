namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events
{
    /// <summary>
    /// Texts of reloading a drive's parameters, translated through the wizard's text table.
    /// </summary>
    public static class ReloadParametersEvent
    {
        public const string ErrorInFunction = "Reloading the drive parameters failed.";

        public static class Translator
        {
            public static string Translate(string key) => ResourcesLib.Languages.Translator.Translate(key);
        }
    }
}
