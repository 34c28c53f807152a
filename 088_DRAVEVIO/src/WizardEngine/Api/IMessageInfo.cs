/*
 * Message severity levels and a read-only message record tying a text and severity to the wizard
 * step it concerns.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Api
{
    public enum MessageType
    {
        Information = 1,
        Warning = 2,
        Error = 4
    }

    public interface IMessageInfo
    {
        string Message { get; }
        IWizardStep RelatedStep { get; }
        MessageType Type { get; }
    }
}
