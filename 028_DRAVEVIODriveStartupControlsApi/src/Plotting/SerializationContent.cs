using System;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Properties which could be serialized
    /// </summary>
    [Flags]
    public enum SerializationContent
    {
        /// <summary>
        /// Properties of data items will be serialized
        /// </summary>
        DataItemProperties = 1,
        /// <summary>
        /// Data for data items will be serialized
        /// </summary>
        Data = 1 << 1,
        /// <summary>
        /// Properties of viewport will be serialized
        /// </summary>
        VieportSettings = 1 << 2,
        /// <summary>
        /// All above properties will be serialized
        /// </summary>
        All = 0xff
    }
}
