using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals
{
    /// <summary>
    /// Represents the definition of the signal in the datalogger.
    /// </summary>
    public interface ISignalDefinition : ICloneable
    {
        #region Public Properties
        /// <summary>
        /// Returns the signal definition in the string format.
        /// </summary>
        string Value { get; }
        #endregion //Public Properties

        #region Public Methods
        /// <summary>
        /// Gets the drive address in the OPC format for the parameter defined with the <see cref="ISignalValue"/>.
        /// </summary>
        /// <param name="boardIdentifier">Board identyfier that stores the parameter definition.</param>
        /// <returns>The drive address in the OPC format for the parameter defined with the <see cref="ISignalValue"/></returns>
        Parameters.ParameterAddress GetAddress(string boardIdentifier);
        #endregion //Public Methods
    }
}
