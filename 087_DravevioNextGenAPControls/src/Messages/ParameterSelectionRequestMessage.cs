/*
 * Message in which an I/O element asks for a parameter to be selected, passing itself and a
 * formatted parameter address string.
 */
using Dravevio.NextGenAP.Controls.Abstract;

namespace Dravevio.NextGenAP.Controls.Messages
{
    public class ParameterSelectionRequestMessage
    {
        public BaseIoElement Sender { get; set; }
        /// <summary>
        /// Stored exactly as given; the constructor does no parsing or checking of the address.
        /// </summary>
        public string FormattedParameterAddress { get; set; }

        public ParameterSelectionRequestMessage(BaseIoElement sender, string formattedParameterAddress)
        {
            Sender = sender;
            FormattedParameterAddress = formattedParameterAddress;
        }
    }
}
