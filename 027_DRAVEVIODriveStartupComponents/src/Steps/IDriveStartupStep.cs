namespace DRAVEVIO.DriveStartup.Components.Steps
{
    /// <summary>
    /// A step of the drive startup that tells whether it needs a download.
    /// </summary>
    public interface IDriveStartupStep
    {
        void SetStepRequiresDownload();
        bool ValidateStepRequiresDownload();
    }
}
