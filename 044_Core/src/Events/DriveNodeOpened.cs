/*
 * Two aggregator events, one publishing a plain drive node and one an extended drive node.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Events
{
    public class DriveNodeOpened : PubSubEvent<IDriveNode>
    {
    }

    public class ExtendedDriveNodeOpened : PubSubEvent<IExtendedDriveNode>
    {
    }
}
