/*
 * Stages of fault fixing, from initial info to Done or Failed.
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
