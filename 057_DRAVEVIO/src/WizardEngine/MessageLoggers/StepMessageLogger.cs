namespace DRAVEVIO.WizardEngine.MessageLoggers
{
    using DRAVEVIO.DriveStartup.WizardEngine.MessageLoggers;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using DRAVEVIO.WizardEngine.Api;
    using DRAVEVIO.WizardEngine.Api.Steps;

    /// <summary>
    /// Message logger that identify error messages by taking the identifier of the step owning the message.
    /// </summary>
    public class StepMessageLogger : MessageLoggerBase, IStepMessageLoggerOwner
    {
        /// <summary>
        /// Gets or sets the instance of the step that outputs messages.
        /// </summary>
        public IWizardStep Owner { get; set; }

        /// <inheritDoc />
        protected override IWizardStep GetMessageOwner(MessageType type, string message)
        {
            // Every message is attributed to the same step whatever its type or text; this is null
            // until Owner is set.
            return Owner;
        }
    }
}
