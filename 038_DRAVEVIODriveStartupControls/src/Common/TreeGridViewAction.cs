/*
 * Flag actions for tree nodes; Collapse is zero, so Expand|Check gives 0x11.
 */
using System;
namespace DRAVEVIO.DriveStartup.Controls.Common
{
    [Flags]
    public enum TreeGridViewAction
    {
        Collapse = 0,
        Expand = 0x1,
        Partial = 0x2,
        Check = 0x10,
        UnCheck = 0x20,
    };
}
