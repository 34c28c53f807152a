/*
 * Pairs a display name with a uint value.
 */
namespace Core.Lib.Interface
{
    public interface IValueListItem
    {
        string Name { get; set; }
        uint Value { get; set; }
    }
}
