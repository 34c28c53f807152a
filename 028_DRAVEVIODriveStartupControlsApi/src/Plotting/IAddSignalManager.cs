using DRAVEVIO.DriveStartup.Parameters;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Provides means to subscribe and to receive data from source
    /// </summary>
    public interface IAddSignalManager
    {
        /// <summary>
        /// Adds the signal to plot.
        /// </summary>
        /// <param name="plot">The plot.</param>
        /// <param name="parametersSelector">The parameters selector.</param>
        void AddSignalToPlot(ISignalsPlot plot, IParametersSelector parametersSelector);
        /// <summary>
        /// Calculates the sampling interval.
        /// </summary>
        /// <returns></returns>
        int CalculateSamplingInterval();
        /// <summary>
        /// Calculates the sampling interval.
        /// </summary>
        /// <param name="plot">The plot.</param>
        /// <returns></returns>
        int CalculateSamplingInterval(ISignalsPlot plot);
        /// <summary>
        /// Changes the sampling interval for running plots to at least.
        /// </summary>
        /// <param name="samplingInterval">The sampling interval.</param>
        void ChangeSamplingIntervalForRunningPlotsToAtLeast(int samplingInterval);
        /// <summary>
        /// Registers the plot.
        /// </summary>
        /// <param name="signalsPlot">The signals plot.</param>
        void RegisterPlot(ISignalsPlot signalsPlot);
        /// <summary>
        /// Un registers the plot.
        /// </summary>
        /// <param name="signalsPlot">The signals plot.</param>
        void UnRegisterPlot(ISignalsPlot signalsPlot);
    }
}
