namespace FirmwareManager.Common.WorkHandlers
{
    /// <summary>The names the work handlers are registered under (FirmwareManagerBootstrapperExtension).</summary>
    internal static class WorkHandlerIds
    {
        public const string Backup = "BackupWorkHandler";
        public const string FirmwareUpload = "FirmwareUploadWorkHandler";
        public const string Restore = "RestoreWorkHandler";
    }
}
