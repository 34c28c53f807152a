/*
 * Carries a flow document together with the id of the sequence host that was current when the
 * message was built.
 */
using Dravevio.NextGenAP.Controls.Hosts;
using System.Windows.Documents;


namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    public class SelectedElementDocumentChangedMessage
    {
        public FlowDocument Document;

        public string ContextSequenceHostId { get; private set; }

        public SelectedElementDocumentChangedMessage(FlowDocument document)
        {
            Document = document;
            // The host id is read once here and stored as a string, so later host changes leave
            // this message unchanged.
            ContextSequenceHostId = SequenceHostHelper.Resolve().GetHost().Id.ToString();
        }
    }
}
