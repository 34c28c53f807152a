using Core.Utils.Interfaces;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.StepDesigner.Core.Api;
using Unity;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Starts the step designer through the launcher the shell's step designer module registers;
    /// as in the shell's Tools menu, only where the step designer is licensed.
    /// </summary>
    public class StepDesignerCommand : Command
    {
        private readonly IUnityContainer m_container;

        public StepDesignerCommand(IUnityContainer container, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.StepDesigner, loggerManager)
        {
            m_container = container;
            CanExecute = container.IsRegistered<IStepDesignerLauncher>() && container.IsRegistered<ILicenseProvider>()
                && container.Resolve<ILicenseProvider>().IsStepDesignerLicensed;
        }

        public override void Execute(object parameter)
        {
            LogUsage(parameter);
            m_container.Resolve<IStepDesignerLauncher>().Launch();
        }
    }
}
