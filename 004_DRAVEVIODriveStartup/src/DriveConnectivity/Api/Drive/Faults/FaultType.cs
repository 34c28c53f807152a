/*
 * Fault kinds, numbered as distinct powers of two from 1 to 64.
 */
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults
{
    /// <summary>
    /// Type of the Fault.
    /// </summary>
    public enum FaultType
    {
        /// <summary>
        /// Unknown is 1, so no member has the value 0.
        /// </summary>
        Unknown = 1,

        Fault = 2,

        Warning = 4,

        Event = 8,

        User = 16,

        [Description("(User) Fault")]
        UserFault = 32,

        [Description("(User) Warning")]
        UserWarning = 64
    }
}
