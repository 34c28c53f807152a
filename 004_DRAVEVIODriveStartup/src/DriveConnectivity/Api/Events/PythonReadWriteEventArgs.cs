using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

using System;

using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events
{
    /// <summary>
    /// Event arguments holding parameter address and value
    /// </summary>
    public class PythonReadWriteEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="PythonReadWriteEventArgs"/>
        /// </summary>
        public PythonReadWriteEventArgs(ParameterAddress address, string value)
        {
            // CheckNotNull is given an anonymous object, so a failure can report the member name
            // "address". The value may be null or empty; only the address is checked.
            new { address }.CheckNotNull();
            Address = address;
            Value = value;
        }

        public virtual ParameterAddress Address { get; private set; }
        public virtual string Value { get; private set; }
    }
}
