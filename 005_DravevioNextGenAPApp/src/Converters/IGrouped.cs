/*
 * Lets an item report the group it belongs to and an ordering number.
 */
namespace Dravevio.NextGenAP.App.Converters
{
    public interface IGrouped
    {
        string Group { get; }
        int GroupOrder { get; }
    }
}
