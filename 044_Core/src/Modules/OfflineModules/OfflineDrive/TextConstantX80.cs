namespace Core.Modules.OfflineModules.OfflineDrive
{
    /// <summary>
    /// Log texts of the offline X80 drive.
    /// </summary>
    internal static class TextConstantX80
    {
        public const string OfflineDriveBackupException = "Offline drive backup could not be read: {0}";
        public const string SystemChangeExceptionProcessModelScript = "Offline drive system change: script type {0} is not handled.";
    }
}
