namespace DRAVEVIO.DriveStartup.Services.Api
{
    /// <summary>
    /// Turns a drive address into the form shown to the user.
    /// </summary>
    public interface IAddressConverter
    {
        string Convert(string address);
    }
}
