namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    ///     Provides loading of drive languages
    /// </summary>
    public interface IDriveLanguageLoader
    {
        /// <summary>
        /// The location is a plain string. Its required form is left to the implementation.
        /// </summary>
        void Load(string url);
    }
}
