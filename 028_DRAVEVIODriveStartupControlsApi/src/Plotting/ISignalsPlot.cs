namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Provides interface for plot signals
    /// </summary>
    public interface ISignalsPlot : IPlotView
    {
        /// <summary>
        /// plot is paused
        /// </summary>
        bool IsPaused { get; }
        /// <summary>
        /// plot is running
        /// </summary>
        bool IsRunning { get; }
        /// <summary>
        /// Sampling interval in ms
        /// </summary>
        /// <value>
        /// Sampling interval in ms
        /// </value>
        int SamplingInterval { get; set; }

        /// <summary>
        /// Deserializes the specified file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        void DeserializePlot(string filePath);
    }
}
