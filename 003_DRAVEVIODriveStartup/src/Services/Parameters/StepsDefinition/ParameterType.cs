/*
 * Internal enumeration of three parameter kinds: Normal, Enum and Bit.
 */
using System;

namespace DRAVEVIO.DriveStartup.Services.Parameters.StepsDefinition
{
    internal enum ParameterType
    {
        Normal,
        Enum,
        Bit
    }
}
