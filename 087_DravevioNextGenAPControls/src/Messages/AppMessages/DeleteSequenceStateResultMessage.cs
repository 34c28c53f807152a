/*
 * Carries the outcome of deleting a sequence state: the state that was targeted and a success
 * flag, both still settable after construction.
 */
using Dravevio.NextGenAP.Controls.SequenceElements;


namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    public class DeleteSequenceStateResultMessage
    {
        public SequenceStateElement SelectedSequenceState { get; set; }

        public bool Result { get; set; }

        public DeleteSequenceStateResultMessage(SequenceStateElement selectedState, bool result)
        {
            Result = result;
            SelectedSequenceState = selectedState;
        }
    }
}
