using Dravevio.NextGenAP.Core.Messages;
using Dravevio.NextGenAP.Controls.SequenceElements;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    /// <summary>
    /// Represents a message used to request a deletion operation for a single sequence state.
    /// </summary>
    public class DeleteSequenceStateRequestMessage : BaseDriveConnectionMessage
    {
        public DeleteSequenceStateRequestMessage(int channel, int driveNode, SequenceStateElement selectedSequenceState) : base(channel, driveNode)
        {
            SelectedSequenceState = selectedSequenceState;
        }

        /// <summary>
        /// Gets or sets the selected sequence state to be deleted.
        /// </summary>
        public SequenceStateElement SelectedSequenceState { get; set; }
    }
}
