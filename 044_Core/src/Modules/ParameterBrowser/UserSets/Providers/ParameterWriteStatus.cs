/*
 * Flag values for the outcome of writing a parameter. Each is a separate bit, so values combine:
 * for example, OutOfRange | WriteFailed is 64 + 128 = 192.
 */
using System;

namespace Core.Modules.ParameterBrowser.UserSets.Providers
{
    [Flags]
    public enum ParameterWriteStatus
    {
        None = 0,
        Ok = 1 << 0, 
        VeryficationFailed = 1 << 1,
        ParameterDisabled = 1 << 2,
        ConversionError = 1 << 3,
        ChannelNotFound = 1 << 4,
        Undefined = 1 << 5,
        OutOfRange = 1 << 6,
        WriteFailed = 1 << 7,
        InvalidParameter = 1 << 8,
        SourceNotFound = 1 << 9,
        TargetNotFound = 1 << 10
    }
}
