using Core.Lib.Interface;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.DataLoggers
{
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
    using Core.Lib.BaseClass;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Provides methods to manage datalogger on the drive. <see cref="IDataLoggersManager"/>
    /// </summary>
    public class DataLoggersManager : IDataLoggersManager
    {
        /// <summary>
        /// <inheritdoc cref="IDataLoggersManager.CreateByIdentyfier"/>
        /// </summary>
        public IDataLoggerManager CreateByIdentyfier(IDeviceDrive drive, ushort id)
        {
            if (drive?.Properties == null)
            {
                return null;
            }

            // Ids run from zero up to the count minus one, the same slots the reader visits.
            if (id >= drive.Properties.NumberOfDataloggers)
            {
                return null;
            }

            return new DataLoggerManager(drive, id);
        }

        /// <summary>
        /// <inheritdoc cref="IDataLoggersManager.FindIdentifierByIndex(IDeviceDrive, ushort, bool)"/>
        /// </summary>
        public ushort FindIdentifierByIndex(IDeviceDrive drive, ushort index, bool takeLastIfNotFound)
        {
            // Passes the public overload as the property source, so the search sees every
            // datalogger type before it filters.
            return FindLoggerIdentifierByIndex(drive, index, takeLastIfNotFound, GetDataloggerProperties);
        }
        
        /// <summary>
        /// <inheritdoc cref="IDataLoggersManager.GetDataloggerProperties"/>
        /// </summary>
        public Dictionary<ushort, DataloggerProperties> GetDataloggerProperties(IDeviceDrive drive, DataloggerType type = DataloggerType.All)
        {
            return GetDataloggerProperties(drive, type, false);
        }
        
        /// <summary>
        /// <inheritdoc cref="IDataLoggersManager.GetDataloggersCount(IDeviceDrive, DataloggerType)"/>
        /// </summary>
        public int GetDataloggersCount(IDeviceDrive drive, DataloggerType type)
        {
            if (drive?.Properties == null)
            {
                return 0;
            }

            // Always counts Filter dataloggers, whatever type the caller passes.
            var result = GetDataloggerProperties(drive, DataloggerType.Filter);

            return result?.Count ?? 0;
        }
        
        /// <summary>
        /// <inheritdoc cref="IDataLoggersManager.GetFirstDataloggerProperties"/>
        /// </summary>
        public ushort GetFirstDataloggerProperties(IDeviceDrive drive, out DataloggerProperties properties, DataloggerType type = DataloggerType.All)
        {
            var result = GetDataloggerProperties(drive, type, true);

            // A null result would skip this branch, but the private reader never returns null, so
            // only an empty dictionary ends here.
            if (result?.Count == 0)
            {
                properties = default;
                
                // ushort.MaxValue marks "none found", the same value the index search uses.
                return ushort.MaxValue;
            }

            // The takeFirst read stops after the first match, so the dictionary holds at most one
            // entry here.
            var firstKey = result.Keys.First();

            properties = result[firstKey];

            return firstKey;
        }

        /// <summary>
        /// Finds datalogger logger identifier at the given index.
        /// </summary>
        /// <remarks>
        /// Given function is introduced for testability.
        /// </remarks>
        /// <param name="drive">The drive for getting datalogger from it.</param>
        /// <param name="index">Index of dataLogger.</param>
        /// <param name="takeLastIfNotFound">If <c>true</c>, last datalogger will be taken, if specified datalogger not found. </param>
        /// <param name="getDataloggerProperties">The method, that provides datalogger properties.</param>
        /// <returns>
        /// Identifier of the found datalogger. <see cref="ushort.MaxValue"/> otherwise.
        /// </returns>
        private static ushort FindLoggerIdentifierByIndex(IDeviceDrive drive, ushort index, bool takeLastIfNotFound, 
            Func<IDeviceDrive, DataloggerType, Dictionary<ushort, DataloggerProperties>> getDataloggerProperties)
        {
            if (drive?.Properties == null || getDataloggerProperties == null)
            {
                return ushort.MaxValue;
            }
            
            // With takeLastIfNotFound set, an index past the count still goes on to the search so
            // that the last logger can be returned.
            if (!takeLastIfNotFound && index > drive.Properties.NumberOfDataloggers)
            {
                return ushort.MaxValue;
            }

            // The search counts only Filter dataloggers, so index is a position among those and
            // not a raw slot number.
            var properties = getDataloggerProperties(drive, DataloggerType.Filter);

            if (properties.Count == 0)
            {
                return ushort.MaxValue;
            }

            if (index < properties.Count)
            {
                // Keys were added in ascending slot order and none were removed, so the list order
                // follows the slots. Example: Filter loggers in slots 1, 4 and 6 give index 1 ->
                // id 4.
                return properties.Keys.ToList()[index];
            }
            
            if (takeLastIfNotFound)
            {
                // Example: Filter slots 1, 4 and 6 with index 5 give id 6.
                return properties.Keys.Last();
            }

            return ushort.MaxValue;
        }
        
        /// <summary>
        /// Gets properties for all available dataloggers.
        /// </summary>
        /// <param name="drive">The drive for getting datalogger from it.</param>
        /// <param name="type">Type of dataloggers to fetch.</param>
        /// <param name="takeFirst">If <c>true</c>, reads for first valid datalogger.</param>
        /// <returns>List of loggers properties. Empty if none were read.</returns>
        private static Dictionary<ushort, DataloggerProperties> GetDataloggerProperties(IDeviceDrive drive, DataloggerType type, bool takeFirst)
        {
            // Zero dataloggers gives an empty dictionary without asking the drive for its logger.
            if (drive?.Properties == null || drive.Properties.NumberOfDataloggers == 0)
            {
                return new Dictionary<ushort, DataloggerProperties>();
            }

            var logger = drive.GetDataLogger();

            if (logger == null)
            {
                return new Dictionary<ushort, DataloggerProperties>();
            }

            var result = new Dictionary<ushort, DataloggerProperties>();

            // Every slot from zero up to the count minus one is read, one at a time.
            for (ushort i = 0; i < drive.Properties.NumberOfDataloggers; i++)
            {
                // TimeLevels starts as an empty list before the read fills the properties through
                // ref.
                var properties = new DataloggerProperties()
                {
                    TimeLevels = new List<uint>()
                };

                var id = logger.ReadDataLoggerProperties(i, ref properties);

                // A return of -1 means this slot could not be read; it is skipped and the loop
                // goes on.
                if (id != -1)
                {
                    if (type == DataloggerType.All || properties.LoggerType == type)
                    {
                        // The key is the slot index i, not the id returned by the read.
                        result[i] = properties;

                        if (takeFirst)
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }
    }
}
