namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    using DRAVEVIO.DriveStartup.Commands;
    using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
    using DRAVEVIO.WizardEngine.Api;

    /// <summary>
    /// Extends the base browser so a double-click also opens the parameter's read/write dialog, and a
    /// read or write event refreshes the displayed parameter.
    /// </summary>
    public class RichParameterBrowserPresenter : ParameterBrowserPresenter
    {
        private readonly ICommandRepository _commandRepository;

        public RichParameterBrowserPresenter(DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity.IGroupBrowser groupBrowser, IParameterBrowserView view, ICommandRepository commandRepository,
            Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator, IParametersProvider parametersProvider, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(groupBrowser, view, loggerManager)
        {
            _commandRepository = commandRepository;
            eventAggregator.GetEvent<ValueWrittenEvent>().Subscribe(OnParameterReadWrite, Microsoft.Practices.Prism.PubSubEvents.ThreadOption.UIThread);
        }

        public override void OnParameterDoubleClick(ParameterEventArgs args)
        {
            base.OnParameterDoubleClick(args);
            // Runs after the base handling, passing the parameter's address to the stored
            // show-linked-text command (the read/write value command).
            _commandRepository.GetCommand(Steps.StepContainer.CommandIds.ShowLinkedTextId).Execute(args.Parameter.Address);
        }

        private void OnParameterReadWrite(ReadWriteEventArgs a)
        {
            // Keeps the shown value current after any read or write.
            RefreshParameterHandler(a);
        }
    }
}
