/*
 * Feature state. 0xFFFF marks Unknown, separate from Disabled (0) and Enabled (1).
 */
namespace Core.Lib.Interface
{
    public enum AuthenticationFeatureEnabledState
    {
        Disabled = 0x0000,
        Enabled = 0x0001,
        Unknown = 0XFFFF
    }
}
