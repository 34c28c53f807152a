using System;

using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events
{

    /// <summary>
    /// Event arguments holding parameter address, raw value and display value.
    /// </summary>
    public class ReadWriteEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="ReadWriteEventArgs"/>
        /// </summary>
        public ReadWriteEventArgs(FormattedValue value, ParameterAddress address, OpcAddress opcAddress, string valueManing)
        {
            // Only the two addresses are checked here; value and valueManing may be null, so
            // subscribers must not assume a formatted value is always present.
            new { address, opcAddress }.CheckNotNull();
            Address = address;
            OpcAddress = opcAddress;
            Value = value;
            // The valueManing argument is stored as ValueMeaning unchanged. For parameters that
            // are not enumerators, callers are expected to pass an empty string rather than null,
            // as the property comment describes.
            ValueMeaning = valueManing;
        }

        /// <summary>
        /// Address as provided by the file with drive parameter information
        /// </summary>
        public virtual ParameterAddress Address { get; private set; }

        /// <summary>
        /// Address as required by OPC communication
        /// </summary>
        public virtual OpcAddress OpcAddress { get; private set; }

        /// <summary>
        /// Value as well as user readable and language specific representation
        /// </summary>
        public virtual FormattedValue Value { get; private set; }


        /// <summary>
        /// for enumerators the string of the selected entry, for all others an empty string
        /// </summary>
        public virtual string ValueMeaning { get; private set; }
    }
}
