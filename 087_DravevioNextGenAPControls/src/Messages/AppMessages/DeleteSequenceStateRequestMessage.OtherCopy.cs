namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Dravevio.NextGenAP.Controls.SequenceElements;
    using Dravevio.NextGenAP.Core.Messages;

    /// <summary>
    /// Class which represents a message and used for letting know that we want to delete sequenceState
    /// </summary>
    public class DeleteSequenceStateRequestMessage : BaseDriveConnectionMessage
    {
        /// <summary>
        /// Gets or sets the seleted SequenceState/// </summary>
        public SequenceStateElement SelectedSequenceState { get; set; }
    }
}
