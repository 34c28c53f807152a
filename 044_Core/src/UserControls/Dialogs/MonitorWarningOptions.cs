/*
 * Outcomes a monitor warning can end with, including no operation.
 */
namespace Core.UserControls.Dialogs
{
    public enum MonitorWarningOptions
    {
        NoOperation,
        Closed,
        Cancel,
        Continue,
        Stop
    }
}
