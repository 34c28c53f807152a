namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Paths for the plot, depends on drive's website
    /// Path consists of ip and directory. Both elements are from website's url
    /// Directory is split in to title and id. Plot directory consist of title and id.
    /// </summary>
    /// <example>
    /// Sample usage:
    /// <code>
    /// signalsPlotPathProvider.EnsureDirectoryExists();
    /// </code></example>
    public interface ISignalsPlotPathProvider
    {
        /// <summary>
        /// Ensures the directory exists.
        /// </summary>
        void EnsureDirectoryExists();
        /// <summary>
        /// Gets the data files.
        /// </summary>
        /// <returns></returns>
        string[] GetDataFiles();
        /// <summary>
        /// Gets directory for the plot, based on current website
        /// </summary>
        /// <returns>directory for the plot</returns>
        string GetDirectory();
        /// <summary>
        /// Gets the main data file.
        /// </summary>
        /// <returns></returns>
        string GetMainDataFile();

        /// <summary>
        /// Gets the new measurement file path.
        /// </summary>
        /// <returns></returns>
        string GetNewMeasurementFilePath();
    }
}
