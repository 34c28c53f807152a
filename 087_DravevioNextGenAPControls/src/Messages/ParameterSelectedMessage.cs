/*
 * Message describing a parameter chosen for an I/O element: its group, index, name, optional bit
 * and type, with the element that asked as the sender.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;

namespace Dravevio.NextGenAP.Controls.Messages
{
    public class ParameterSelectedMessage
    {
        /// <summary>
        /// Every property has a public setter, so a receiver can alter the message after it is
        /// built.
        /// </summary>
        public BaseIoElement Sender { get; set; }
        public int Group { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so a selection may carry no bit at all; the constructor stores whatever value
        /// is passed.
        /// </summary>
        public int? Bit { get; set; }
        public int Type { get; set; }

        public ParameterSelectedMessage(BaseIoElement sender, int group, int index, string name, int? bit, int type)
        {
            Sender = sender;
            Group = group;
            Index = index;
            Name = name;
            Bit = bit;
            Type = type;
        }
    }
}
