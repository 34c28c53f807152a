/*
 * Logs wizard-level messages and copies each one that has a related step into the logger resolved
 * from that step's Context. The step-less methods take the navigation service's current step as
 * the owner. The overloads that take a step skip that lookup and pass the step straight to
 * AddMessage.
 */
using System;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Steps;

namespace DRAVEVIO.DriveStartup.WizardEngine.MessageLoggers
{
    public class WizardMessageLogger : MessageLoggerBase, IWizardMessageLogger, IStepMessageLogger
    {
        private readonly INavigationService _navigationService;

        public WizardMessageLogger(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        #region IWizardMessageLogger

        public void AddError(string message, IWizardStep relatedStep)
        {
            AddMessage(MessageType.Error, message, relatedStep);
            // AddMessage does not touch the flags, so this overload sets ContainsErrors itself,
            // after the message has been stored and forwarded.
            ContainsErrors = true;
        }

        public void AddInformation(string message, IWizardStep relatedStep)
        {
            AddMessage(MessageType.Information, message, relatedStep);
        }

        public void AddWarning(string message, IWizardStep relatedStep)
        {
            AddMessage(MessageType.Warning, message, relatedStep);
            ContainsWarnings = true;
        }

        public bool Any()
        {
            return this.Messages.Any();
        }

        #endregion

        protected internal override void AddMessage(MessageType type, string message, IWizardStep relatedStep)
        {
            base.AddMessage(type, message, relatedStep);
            // A message with no step is kept only in this logger and is not forwarded.
            if (null == relatedStep)
            {
                return;
            }
            IStepMessageLogger messageLogger = relatedStep.Context.Resolve<IStepMessageLogger>();
            switch (type)
            {
                case MessageType.Error:
                    messageLogger.AddError(message); 
                    return;
                case MessageType.Warning:
                    messageLogger.AddWarning(message);
                    return;
                // Any type other than Error or Warning, including Information, is forwarded as
                // information.
                default: 
                    messageLogger.AddInformation(message);
                    return;
            }
        }


        protected override IWizardStep GetMessageOwner(MessageType type, string message)
        {
            // Whichever step is current when a step-less message is logged becomes its owner; if
            // that is null, the message is not forwarded.
            return _navigationService.CurrentStep;
        }

        private void _navigationService_StepChanged(object sender, EventArgs e)
        {
        }
    }
}
