/*
 * Names the two control modes a selection can take: remote or local.
 */
using System.Runtime.CompilerServices;

namespace FirmwareManager.Common.Models
{
    public enum ControlModeSelection
    {
        Remote,

        Local
    }
}
