using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers
{
    /// <summary>
    /// Provides the way to connect to drives logger.
    /// </summary>
    public interface IDataLoggersManager
    {
        #region Public Methods

        /// <summary>
        /// Creates the datalogger manager for specified <see cref="ushort"/> identifier.
        /// </summary>
        /// <param name="drive"><see cref="IDeviceDrive"/> instance</param>
        /// <param name="id"><see cref="ushort"/> identifier of the logger</param>
        /// <returns><see cref="IDataLoggerManager"/> instance.</returns>
        IDataLoggerManager CreateByIdentyfier(IDeviceDrive drive, ushort id);

        /// <summary>
        /// Finds the datalogger identifier for the specified index.
        /// </summary>
        /// <param name="drive"><see cref="IDeviceDrive"/> instance</param>
        /// <param name="index">Index of the logger</param>
        /// <param name="takeLastIfNotFound">if set to <c>true</c> the last identifier is taken when the index is not found</param>
        /// <returns><see cref="ushort"/> identifier of the logger</returns>
        ushort FindIdentifierByIndex(IDeviceDrive drive, ushort index, bool takeLastIfNotFound);

        /// <summary>
        /// Reads the properties of the dataloggers of the specified type.
        /// </summary>
        /// <param name="drive"><see cref="IDeviceDrive"/> instance</param>
        /// <param name="type">Type of the dataloggers</param>
        /// <returns>Properties indexed by the logger identifier</returns>
        Dictionary<ushort, DataloggerProperties> GetDataloggerProperties(IDeviceDrive drive, DataloggerType type);

        /// <summary>
        /// Gets the number of the dataloggers of the specified type.
        /// </summary>
        /// <param name="drive"><see cref="IDeviceDrive"/> instance</param>
        /// <param name="type">Type of the dataloggers</param>
        /// <returns>Number of the dataloggers</returns>
        int GetDataloggersCount(IDeviceDrive drive, DataloggerType type);

        /// <summary>
        /// Reads the properties of the first datalogger of the specified type.
        /// </summary>
        /// <param name="drive"><see cref="IDeviceDrive"/> instance</param>
        /// <param name="properties">Properties of the logger</param>
        /// <param name="type">Type of the dataloggers</param>
        /// <returns><see cref="ushort"/> identifier of the logger</returns>
        ushort GetFirstDataloggerProperties(IDeviceDrive drive, out DataloggerProperties properties, DataloggerType type);
        #endregion
    }
}
