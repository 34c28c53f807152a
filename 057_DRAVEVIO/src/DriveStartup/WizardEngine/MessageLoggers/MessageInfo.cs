/*
 * Holds one logged message: its text, its severity and the wizard step it relates to.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.WizardEngine.MessageLoggers
{
    public class MessageInfo : IMessageInfo
    {
        public string Message { get; set; }
        public IWizardStep RelatedStep { get; set; }
        public MessageType Type { get; set; }

        public override string ToString()
        {
            // For example, a Warning with the text "Low voltage" prints as "Warning: Low voltage".
            return Type + ": " + Message;
        }
    }
}
