namespace Core.Modules.ParameterBrowser {
    /// <summary>
    /// Parameter browser state interface factory.
    /// </summary>
    public interface IParameterBrowserStateFactory {
        /// <summary>
        /// Create the parameter browser state.
        /// </summary>
        /// <param name="driveName">The drive channel name.</param>
        /// <param name="channel">The drive channel ID.</param>
        /// <param name="node">The drive network node ID.</param>
        /// <returns>Instance of <see cref="ParameterBrowserState"/>.</returns>
        ParameterBrowserState Create(string driveName, int channel, int node);
    }
}
