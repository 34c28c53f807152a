/*
 * Holds no fields; sending an instance is itself the notification.
 */
using Dravevio.NextGenAP.Controls.Hosts;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    public class SequenceHostContextChangedMessage
    {
    }
}
