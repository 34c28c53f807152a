/*
 * Turns a wizard step's state after saving into a status-line text for the workspace. SetStatus
 * chooses the text by WizardStepState. For Uncompleted and Error, it takes the first logged
 * message of the matching type. That message is formatted into the translated READYWITHERRORS
 * template together with a translated WARNING or ERROR label. If no such message is flagged, plain
 * READY is shown, as it is for Completed.
 */
using System;
using System.Linq;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Steps;

namespace DRAVEVIO.DriveStartup.Commands
{
    public class SaveStepCommandHelper
    {
        /// <summary>
        /// None leaves the status line unchanged. A state not listed here throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetStatus(Workspace workspace, IWizardStep currentStep, IStepMessageLogger messageLogger)
        {
            // Each handled case returns, so the throw below is reached only for states outside
            // these four.
            switch (currentStep.State)
            {
                case WizardStepState.None:
                    return;
                
                case WizardStepState.Uncompleted:
                    workspace.UIService.ShowStatus(GenerateWarningString(messageLogger));
                    return;

                case WizardStepState.Completed:
                    workspace.UIService.ShowStatus(Translator.Translate(TranslatorKeyDictionary.READY));
                    return;

                case WizardStepState.Error:
                    workspace.UIService.ShowStatus(GetErrorString(messageLogger));
                    return;
            }
            throw new ArgumentOutOfRangeException("currentStep.State");
        }

        /// <summary>
        /// String.Format passes the translated ERROR label as argument 0 and the message text as
        /// argument 1. This relies on ContainsErrors agreeing with Messages: if it is true with no
        /// Error message present, First throws InvalidOperationException.
        /// </summary>
        private string GetErrorString(IStepMessageLogger messageLogger)
        {
            if (messageLogger.ContainsErrors)
            {
                var lastMessage = messageLogger.Messages.First(msg => msg.Type == MessageType.Error);
                return String.Format(Translator.Translate(TranslatorKeyDictionary.READYWITHERRORS), Translator.Translate(TranslatorKeyDictionary.ERROR), lastMessage.Message);
            }
            return Translator.Translate(TranslatorKeyDictionary.READY);
        }

        /// <summary>
        /// Same shape as GetErrorString, with the same READYWITHERRORS template but the WARNING
        /// label. It also relies on ContainsWarnings matching at least one Warning message.
        /// </summary>
        private string GenerateWarningString(IStepMessageLogger messageLogger)
        {
            if (messageLogger.ContainsWarnings)
            {
                var lastMessage = messageLogger.Messages.First(msg => msg.Type == MessageType.Warning);
                return String.Format(Translator.Translate(TranslatorKeyDictionary.READYWITHERRORS), Translator.Translate(TranslatorKeyDictionary.WARNING), lastMessage.Message);
            }
            return Translator.Translate(TranslatorKeyDictionary.READY);
        }
    }
}
