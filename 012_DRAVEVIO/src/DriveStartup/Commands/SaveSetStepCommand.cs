/*
 * Applies the wizard step the workspace navigator currently shows, then spreads the result: a
 * StepAppliedEvent is published, every created step instance sharing its configuration identifier
 * is refreshed, its logged messages go to the message list dialog, its status is set through the
 * shared helper, linked steps are updated, and the project is written to its current file. Any
 * exception is logged with the command id and step identifier and shown through the workspace UI
 * service. The wait cursor is restored on every path.
 */
namespace DRAVEVIO.DriveStartup.Commands
{
    using DRAVEVIO.DriveStartup.WizardEngine;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using DRAVEVIO.DriveStartup.WizardEngine.Api;
    using DRAVEVIO.WizardEngine.Api;
    using DRAVEVIO.WizardEngine.Api.Events;
    using DRAVEVIO.WizardEngine.Api.ProjectManagement;
    using DRAVEVIO.WizardEngine.Api.Steps;
    using DRAVEVIO.WizardEngine.Steps;
    using System;
    using System.Linq;
    using Microsoft.Practices.Prism.PubSubEvents;
    using System.Windows.Forms;
    using global::Core.Lib.Extensions;
    using DRAVEVIO.DriveStartup.Controls.Views.MessageList;

    /// <summary>
    /// Command responsible for applying the changes in current design step.
    /// </summary>
    public class SaveSetStepCommand : Command
    {
        public SaveSetStepCommand(IEventAggregator eventAggregator, SaveStepCommandHelper saveStepCommandHelper, IProjectFileLoader projectFileLoader,
            IComponentScopeManager<IWizardStep> componentScopeManager, IWizardStepLinkedStepManager stepLinkManager, Workspace workspace,
            DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.SaveSetStep, loggerManager)
        {
            this.eventAggregator = eventAggregator;
            this.saveStepCommandHelper = saveStepCommandHelper;
            this.projectFileLoader = projectFileLoader;
            this.componentScopeManager = componentScopeManager;
            this.stepLinkManager = stepLinkManager;
            this.workspace = workspace;
        }

        #region Fields

        /// <summary>
        /// The event aggregator
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// The helper containing shared code for saving current step
        /// </summary>
        private readonly SaveStepCommandHelper saveStepCommandHelper;

        /// <summary>
        /// The project file loader
        /// </summary>
        private readonly IProjectFileLoader projectFileLoader;

        /// <summary>
        /// The component scope manager
        /// </summary>
        private readonly IComponentScopeManager<IWizardStep> componentScopeManager;

        /// <summary>
        /// The wizard step linked step manager
        /// </summary>
        private readonly IWizardStepLinkedStepManager stepLinkManager;

        /// <summary>
        /// The workspace
        /// </summary>
        private readonly Workspace workspace;

        #endregion

        #region Methods

        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        public override void Execute(object parameter)
        {
            Cursor.Current = Cursors.WaitCursor;
            var currentStep = (IWizardStep)this.workspace.Navigator.CurrentStep;

            try
            {
                this.m_loggerManager.LogImportantInfo("{0} command start saving the step '{1}'", this.CommandId, currentStep == null ? "currentStep is null" : currentStep.Identyfier);

                currentStep.Apply();
                this.eventAggregator.GetEvent<StepAppliedEvent>().Publish(currentStep);

                // Flattens all created scopes into their steps and refreshes each one whose
                // configuration identifier matches the applied step, so other instances of that
                // step, which can include currentStep itself, show the applied values.
                this.componentScopeManager.GetAllCreated().
                    SelectMany(scope => scope).ToList().
                    Where(q => q.Configuration.Identyfier.Equals(currentStep.Configuration.Identyfier)).
                    ForEach(step => step.Refresh());


                // Messages are read from the step's own context, so the dialog and status reflect
                // only what this step logged.
                var logger = currentStep.Context.Resolve<IStepMessageLogger>();
                // Single throws unless exactly one MessageListDialog view exists; that exception
                // lands in the catch below and skips the remaining updates and the save.
                workspace.Views.OfType<MessageListDialog>().Single().Messages = logger.Messages.ToArray();
                this.saveStepCommandHelper.SetStatus(workspace, currentStep, logger);
                currentStep.Refresh();

                // Refreshing linked steps
                this.stepLinkManager.UpdateGeneralSteps(currentStep);

                // Saving comes last, so the file holds the applied step and its linked-step
                // updates; if any earlier call throws, nothing is written.
                projectFileLoader.SaveProjectToFile(workspace.ProjectManager.CurrentFile);
            }
            catch (Exception ex)
            {
                this.m_loggerManager.LogErrorFormat("{0} command exception while trying to save step by Id '{1}' message: {2}, stacktrace: {3}.", this.CommandId, currentStep == null ? "currentStep is null" : currentStep.Identyfier, ex.Message, ex.StackTrace);
                // The cursor is reset before ShowError so the error message is not shown under the
                // wait cursor; the finally block resets it again.
                Cursor.Current = Cursors.Default;
                workspace.UIService.ShowError(ex.Message);
            }

            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion
    }
}
