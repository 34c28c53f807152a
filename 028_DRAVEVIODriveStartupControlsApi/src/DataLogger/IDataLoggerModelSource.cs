namespace DRAVEVIO.DriveStartup.Controls.Api.DataLogger
{
    /// <summary>
    /// Provides access to DataLoggerViewModel to all data logger controls
    /// </summary>
    public interface IDataLoggerModelSource
    {
        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        IDataLoggerViewModel Model { get; }
    }
}
