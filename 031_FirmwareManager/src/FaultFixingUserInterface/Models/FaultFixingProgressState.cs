/*
 * Screens of fault fixing, from initial info to done or failed.
 */
namespace FirmwareManager.FaultFixingUserInterface.Models
{
    public enum FaultFixingProgressState
    {
        InitialInfo,

        Settings,

        FaultFixing,

        Done,

        Failed
    }
}
