/*
 * Binds the shell's commands at startup, guarded by a flag resolved from the wizard context. While
 * GoOnlineShowResultDialogFlag is false, Execute calls BindCommands and then sets the flag to
 * true, so a later Execute that resolves the same flag instance skips binding. BindCommands gives
 * the shell the command repository, starts the close-project and download-all-parameters commands
 * disabled, and initializes the connection status handler last.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Handlers;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DS.DriveStartup.WizardEngine.UI.AppStartup
{
    using DriveStartup;

    /// <summary>
    /// Bind commands of the shell
    /// </summary>
    [ExecutionOrder(Order = 2)]
    public class BindCommandsTask : IStartupTask
    {
        #region Constructor and public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BindCommandsTask(ICommandRepository commandRepository, DriveStartupShellBase shell, IWizardContext context, DCConnectionStatusChangedHandler dcConnectionStatusChangedHandler)
        {
            this.context = context;
            this.commandRepository = commandRepository;
            this.shell = shell;
            this.dcConnectionStatusChangedHandler = dcConnectionStatusChangedHandler;
            StartupLogger.Log("BindCommandsTask Task is running " + this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute()
        {
            // The flag is read before binding and set only after BindCommands returns. If binding
            // throws, the flag stays false and a later run tries again.
            if (!context.Resolve<GoOnlineShowResultDialogFlag>().GoOnlineShowResultDialog)
            {
#pragma warning disable 162
                BindCommands();
                context.Resolve<GoOnlineShowResultDialogFlag>().GoOnlineShowResultDialog = true;
#pragma warning restore 162
            }
        }

        #endregion Constructor and public methods

        #region Non-public code

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindCommands()
        {
            // The shell receives the repository before any command state is changed.
            shell.SetCommandRepository(commandRepository);
            // Here we enable the commands as per the project status
            commandRepository.GetCommand<CloseProjectCommand>().CanExecute = false;
            commandRepository.GetCommand<DownloadAllParametersCommand>().CanExecute = false;
            dcConnectionStatusChangedHandler.Initialize();
        }
        #endregion non-public methods

        #region Non-public data

        private readonly ICommandRepository commandRepository;

        private readonly IWizardContext context;

        private readonly DCConnectionStatusChangedHandler dcConnectionStatusChangedHandler;
        private readonly DriveStartupShellBase shell;

        #endregion
    }
}
