/*
 * Event arguments that carry one message info, set in the constructor and replaceable afterward.
 */
using System;

namespace DRAVEVIO.WizardEngine.Api
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(IMessageInfo info)
        {
            Info = info;
        }

        public virtual IMessageInfo Info { get; set; }
    }
}
