/*
 * Carries a list of sequence state elements addressed to one channel and drive node, which go to
 * the base message constructor.
 */
using System.Collections.Generic;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Messages;


namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    public class SequenceStatesChangedMessage : BaseDriveConnectionMessage
    {
        public List<SequenceStateElement> States { get; set; }

        public SequenceStatesChangedMessage(int channel, int driveNode, List<SequenceStateElement> states) : base(channel, driveNode)
        {
            // The list reference is stored as given, so later changes by the sender show through
            // to receivers.
            States = states;
        }
    }
}
