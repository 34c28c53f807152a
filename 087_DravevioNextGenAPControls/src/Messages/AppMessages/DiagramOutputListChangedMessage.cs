/*
 * Holds no data; the message type itself is the entire signal.
 */
using Dravevio.NextGenAP.Controls.Hosts;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    public class DiagramOutputListChangedMessage
    {
    }
}
