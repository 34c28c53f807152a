namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals
{
    /// <summary>
    /// Provides possibility to create the definition of the signal in the drive datalogger.
    /// </summary>
    public interface ISignalDefinitionFactory
    {
        /// <summary>
        /// Creates the definition of the signal in the drive datalogger based on the string representation.
        /// </summary>
        /// <param name="definition">The string representation of the signal definition</param>
        /// <returns>The definition of the signal</returns>
        ISignalDefinition Create(string definition);
    }
}
