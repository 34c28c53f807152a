/*
 * Drive state items. Warning is 1 and Fault is 2, the reverse of RaisedItem.
 */
namespace Core.Lib.Events
{
    public enum DriveStateChangedEventArgsRaisedItem
    {
        Undefined,
        Warning,
        Fault,
        Local,
        Running
    }
}
