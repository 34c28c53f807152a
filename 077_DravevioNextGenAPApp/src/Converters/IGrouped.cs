/*
 * Exposes a group name and an integer order for grouping items.
 */
namespace Dravevio.NextGenAP.App.Converters;

public interface IGrouped
{
    string Group { get; }
    int GroupOrder { get; }
}
