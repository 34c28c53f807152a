namespace Core.Utils
{
    /// <summary>
    /// Limits of a connection that TooManyDrivesDialog tells the user about. The limited version
    /// serves one drive (GarrotroServer), hence the default.
    /// </summary>
    public class ConnectionSettings
    {
        public int MaxNumberOfSubUnit { get; set; } = 1;
    }
}
