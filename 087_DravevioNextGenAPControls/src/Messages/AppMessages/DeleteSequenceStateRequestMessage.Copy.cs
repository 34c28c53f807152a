/*
 * Message whose only payload is the one sequence state element that receivers should act on.
 */
namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Core.Messages;
    using SequenceElements;

    public class DeleteSequenceStateRequestMessage : BaseDriveConnectionMessage
    {
        public SequenceStateElement SelectedSequenceState { get; set; }
    }
}
