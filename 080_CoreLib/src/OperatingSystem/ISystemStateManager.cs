/*
 * Requests the away mode, display required or system required states, or the default state, each
 * reporting success as a bool.
 */
namespace Core.Lib.OperatingSystem
{
    public interface ISystemStateManager
    {
        bool SetAwayModeRequired();
        bool SetDefaultState();
        bool SetDisplayRequired();
        bool SetSystemRequired();
    }
}
