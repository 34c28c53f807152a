using System;
using Core.Lib.Interface;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults
{
    /// <summary>
    /// Interface for fault information.
    /// </summary>
    public interface IFaultInfo
    {
        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </value>
        bool IsEmpty { get; }

        /// <summary>
        /// Gets the description of the fault
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the fault information hex number (error code)
        /// </summary>
        string HexNumber { get; }

        /// <summary>
        /// Difference on the parameter 1136 that the event has occurred.
        /// <remarks>
        /// Gets the time when the fault occurred. 
        /// </remarks>
        /// </summary>
        DateTime Time { get; }
        
        /// <summary>
        /// Gets the state/status of the fault.
        /// </summary>
        FaultState State { get; }
                
        /// <summary>
        /// Gets the type of the fault.
        /// </summary>
        FaultType Type { get; }
        #endregion //Properties
    }
}
