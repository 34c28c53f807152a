namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
    /// <summary>
    /// Represents the display format data type. Not all integer and enum data types of parameters list are included. 
    /// </summary>
    public enum DisplayFormatDataTypeEnum
    {
        /// <summary>
        /// There is no display format for parameter
        /// </summary>
        unknown = 0,

        /// <summary>
        /// Unsigned int 8 bit is selected in drive as display format by selecting one of integer[Number of decimals]
        /// </summary>
        UInt8 = 1,

        /// <summary>
        /// Unsigned int 16 bit is selected in drive as display format by selecting one of integer[Number of decimals]
        /// </summary>
        UInt16 = 2,

        /// <summary>
        /// Unsigned int 32 bit is selected in drive as display format by selecting one of integer[Number of decimals]
        /// </summary>
        UInt32 = 3,

        /// <summary>
        /// String is the only member without a summary. The lowercase unknown member is 0, so it is
        /// the default of an unset field.
        /// </summary>
        String = 4
    }
}
