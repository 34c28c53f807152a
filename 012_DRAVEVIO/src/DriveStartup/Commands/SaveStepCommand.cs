/*
 * Saves the wizard step that the navigator currently shows, then spreads the result through the
 * workspace. After the step saves, a StepAppliedEvent is published for it. Every created step
 * instance with the same configuration identifier is refreshed. The step's messages go to the
 * single MessageListDialog, and SaveStepCommandHelper sets the status line. Linked general steps
 * are then updated and the project is written to its current file. Any exception is logged with
 * the step identifier and shown through UIService.ShowError, and the cursor is restored in all
 * cases.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using log4net;
using DRAVEVIO.DriveStartup.Controls.Views.MessageList;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Events;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Registered under DriveStartupCommands.Save; m_loggerManager comes from the base Command,
    /// which is given the logger manager.
    /// </summary>
    public class SaveStepCommand : Command
    {
        public SaveStepCommand(IEventAggregator eventAggregator, SaveStepCommandHelper saveStepCommandHelper, IProjectFileLoader projectFileLoader,
            IComponentScopeManager<IWizardStep> componentScopeManager, IWizardStepLinkedStepManager wizardStepLinkedStepManager, Workspace workspace,
            IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.Save, loggerManager)
        {
            m_eventAggregator = eventAggregator;
            m_saveStepCommandHelper = saveStepCommandHelper;
            m_projectFileLoader = projectFileLoader;
            m_componentScopeManager = componentScopeManager;
            m_wizardStepLinkedStepManager = wizardStepLinkedStepManager;
            m_workspace = workspace;
        }

        private readonly IEventAggregator m_eventAggregator;
        private readonly SaveStepCommandHelper m_saveStepCommandHelper;
        private readonly IProjectFileLoader m_projectFileLoader;
        private readonly IComponentScopeManager<IWizardStep> m_componentScopeManager;
        private readonly IWizardStepLinkedStepManager m_wizardStepLinkedStepManager;
        private readonly Workspace m_workspace;

        public override void Execute(object parameter)
        {
            // The wait cursor covers the whole save and is reset in the finally block on every
            // path.
            Cursor.Current = Cursors.WaitCursor;
            IWizardStep currentStep = m_workspace.Navigator.CurrentStep;
            try
            {
                m_loggerManager.LogImportantInfo("Command {0} executed for step {1}", CommandId, currentStep == null ? "null" : currentStep.Identyfier);
                // Clears the status line first, so any status shown afterwards comes from this
                // save alone.
                m_workspace.UIService.ShowStatus(string.Empty);
                currentStep.Save();

                m_eventAggregator.GetEvent<StepAppliedEvent>().Publish(currentStep);

                // Each scope holds step instances; the scopes are flattened, and each instance
                // whose configuration identifier equals the current step's (ordinal string
                // comparison) is refreshed, the current step included.
                m_componentScopeManager
                    .GetAllCreated()
                    .SelectMany(scope => scope)
                    .ToList()
                    .Where(step => string.Equals(step.Configuration.Identyfier, currentStep.Configuration.Identyfier))
                    .ForEach(step => step.Refresh());

                // The messages come from the step's own context container. Single() below throws
                // unless exactly one MessageListDialog view exists, and that exception lands in
                // the catch block.
                var messageLogger = currentStep.Context.Resolve<IStepMessageLogger>();

                // Show Messages
                m_workspace.Views.OfType<MessageListDialog>().Single().Messages = messageLogger.Messages.ToArray();

                // Must run after the messages are read, because the helper builds the status text
                // from them.
                m_saveStepCommandHelper.SetStatus(m_workspace, currentStep, messageLogger);

                currentStep.Refresh();
                m_wizardStepLinkedStepManager.UpdateGeneralSteps(currentStep);
                // The project is written last, after the step and its linked general steps are
                // updated.
                m_projectFileLoader.SaveProjectToFile(m_workspace.ProjectManager.CurrentFile);

                // For Uncompleted steps this replaces the warning text that the helper set with
                // the generic ready-with-warning text.
                if (currentStep.State == WizardStepState.Uncompleted)
                {
                    m_workspace.UIService.ShowStatus(Translator.Translate(TranslatorKeyDictionary.READYWITHWARNING));
                }
            }
            catch (Exception e)
            {
                // The exception is logged and shown but not rethrown, so Execute returns normally
                // after a failed save.
                m_loggerManager.LogErrorFormat("Error on command {0} for step {1}; {2} / {3}", CommandId, currentStep == null ? "null" : currentStep.Identyfier, e.Message, e.StackTrace);
                Cursor.Current = Cursors.Default;
                m_workspace.UIService.ShowError(e.Message);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
