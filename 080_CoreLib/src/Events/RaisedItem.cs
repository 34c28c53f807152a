/*
 * Raised items. Fault is 1 and Warning is 2, so a numeric cast to
 * DriveStateChangedEventArgsRaisedItem swaps them.
 */
namespace Core.Lib.Events
{
    public enum RaisedItem
    {
        Undefined,
        Fault,
        Warning,
        Local,
        Running,
        Reference,
        ActiveReference
    }
}
