using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults
{
    /// <summary>
    /// Interface for fault logger.
    /// </summary>
    public interface IFaultLogger : IEnumerable<IFaultInfo>
    {
        #region Events

        /// <summary>
        /// Event indicates that a new fault occured in the drive.
        /// </summary>
        event System.EventHandler FaultOccured;

        #endregion //Events

        #region Properties

        /// <summary>
        /// Gets the number of faults inside the FaultLogger.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the Last recorded Fault in the Drive.
        /// </summary>
        IFaultInfo LastFault { get; }

        /// <summary>
        /// Gets the <see cref="IFaultInfo"/> at the specified index.
        /// </summary>
        /// <value>
        /// The <see cref="IFaultInfo"/>.
        /// </value>
        IFaultInfo this[int index] { get; }

        #endregion //Properties

        #region Methods
        /// <summary>
        /// Downloads the info from drive.
        /// </summary>
        void Download();

        /// <summary>
        /// Clears the previusly downloaded faults.
        /// </summary>
        void Clear();
        #endregion //Methods
    }
}
