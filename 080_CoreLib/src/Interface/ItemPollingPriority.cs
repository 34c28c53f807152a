/*
 * Polling priority of an item. Normal is 0 and so is the enum default; AllwaysPolled is 1.
 */
namespace Core.Lib.Interface
{
    public enum ItemPollingPriority
    {
        Normal,
        AllwaysPolled
    }
}
