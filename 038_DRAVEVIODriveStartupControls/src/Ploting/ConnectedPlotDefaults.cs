namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    /// <summary>
    /// PlotControl default values
    /// </summary>
    public class ConnectedPlotDefaults
    {
        /// <summary>
        /// The default sampling interval.
        /// </summary>
        public const int DefaultSamplingInterval = 0;

        /// <summary>
        /// The minimal sampling interval.
        /// </summary>
        public const int MinimalSamplingIntervalPerSignal = 1;

        /// <summary>
        /// Holds only constants; an instance carries no state.
        /// </summary>
        public ConnectedPlotDefaults()
        {
        }
    }
}
