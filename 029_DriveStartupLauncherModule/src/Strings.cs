namespace DRAVEVIO.DriveStartup.Languages
{
    /// <summary>
    /// The launcher's texts: the translation key of the start-up tool's name and the separator
    /// put between that name and the version.
    /// </summary>
    public static class Strings
    {
        public const string ControlStartupName = "/Localization/DriveStartupLauncherModule/ControlStartupName";
        public const string ControlStartupNameAppend = " ";
    }
}
