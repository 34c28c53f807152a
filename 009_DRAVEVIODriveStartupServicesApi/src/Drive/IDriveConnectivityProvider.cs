namespace DRAVEVIO.DriveStartup.Services.Api.Drive
{
    /// <summary>
    /// An object that hands on the drive connection it works with (property editors read it from their context's instance).
    /// </summary>
    public interface IDriveConnectivityProvider
    {
        IDriveConnectivityService DriveConnectivityService { get; }
    }
}
