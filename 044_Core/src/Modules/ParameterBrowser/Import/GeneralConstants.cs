namespace Core.Modules.ParameterBrowser.Import
{
    /// <summary>
    /// Header line of the parameter files of the drive tools, in lower case: the tool's name and
    /// the section that holds the drive's properties.
    /// </summary>
    internal static class GeneralConstants
    {
        public const string DriveControlStart = "[drivewindow";
        public const string WbDriveControlStart = "[drivewindow light";
        public const string DriveProperties = "properties]";
    }
}
