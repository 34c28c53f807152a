/*
 * No fields; publishing this type is itself the whole signal.
 */
namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Core.Messages;

    public class UpdateBlockCountIndicatorMessage : BaseDriveConnectionMessage
    {
    }
}
