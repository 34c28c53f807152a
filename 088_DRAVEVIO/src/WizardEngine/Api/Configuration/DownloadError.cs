/*
 * Flag set of download failure reasons and notices; each member is its own bit, so several
 * combine, e.g. ConnectionLost | OutOfRange = 0x48, and No (0) means none is set.
 */
using System;

namespace DRAVEVIO.WizardEngine.Api.Configuration
{
    [Flags]
    public enum DownloadError
    {
        No                  = 0x0,
        VeryficationFailed  = 0x1,
        ParameterDisabled   = 0x2,
        ConversionError     = 0x4,
        ConnectionLost      = 0x8,
        ChannelNotFound     = 0x10,
        Undefined           = 0x20,
        OutOfRange          = 0x40,
        DownloadFailed      = 0x80,
        WrongWriteAccessType = 0x100,
        Warning             = 0x200,
        Info                = 0x400,
    }
}
