namespace Core.Resources
{
    /// <summary>
    /// Names of the shell's resources that App.Main reads: the splash screen image, by its resource name.
    /// </summary>
    internal static class Resources
    {
        internal const string app_drivecomposer_icon = "app_drivecomposer_icon.png";
    }
}
