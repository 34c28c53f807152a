/*
 * Empty message subclass; subscribers distinguish it purely by its type.
 */
namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Core.Messages;

    public class PathCalculationFailedMessage : BaseDriveConnectionMessage
    {
    }
}
