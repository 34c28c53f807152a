using DRAVEVIO.Model;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.Controls.Api.DataLogger
{
    /// <summary>
    /// Converts the model to configuration and data
    /// </summary>
    public interface IDataLoggerViewModelConverter
    {
        /// <summary>
        /// Copies the configuration to model.
        /// </summary>
        /// <param name="config">The configuration.</param>
        /// <param name="model">The model.</param>
        /// <returns><c>true</c> if configuration is successfully copied.</returns>
        bool CopyConfigToModel(IDataLoggerConfig config, IDataLoggerViewModel model);
        /// <summary>
        /// Copies the data logger to model.
        /// </summary>
        /// <param name="datalogger">The datalogger.</param>
        /// <param name="model">The model.</param>
        /// <returns><c>true</c> if datalogger is successfully copied.</returns>
        bool CopyDataLoggerToModel(IDataLoggerManager datalogger, IDataLoggerViewModel model);
        /// <summary>
        /// Creates the configuration from model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>created configuration from specified model</returns>
        IDataLoggerConfig CreateConfigFromModel(IDataLoggerViewModel model);
        /// <summary>
        /// Copies the model to data logger.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="datalogger">The datalogger.</param>
        /// <returns><c>true</c> if datalogger is successfully copied.</returns>
        bool CopyModelToDataLogger(IDataLoggerViewModel model, IDataLoggerManager datalogger);
        /// <summary>
        /// Creates the plot from model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="boardIdentifier">The board identifier.</param>
        /// <param name="type">The type.</param>
        /// <returns>created plot from specified model</returns>
        PlotDeserializationResult CreatePlotFromModel(IDataLoggerViewModel model, string boardIdentifier,
            BoardPlatformType type);
        /// <summary>
        /// Copies the plot to model.
        /// </summary>
        /// <param name="plot">The plot.</param>
        /// <param name="model">The model.</param>
        /// <param name="type">The type.</param>
        /// <returns><c>true</c> if plot is successfully copied.</returns>
        bool CopyPlotToModel(PlotDeserializationResult plot, IDataLoggerViewModel model, BoardPlatformType type);
    }
}
