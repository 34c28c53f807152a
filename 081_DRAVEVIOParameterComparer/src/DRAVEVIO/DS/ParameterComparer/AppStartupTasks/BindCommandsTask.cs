/*
 * Startup step that hands the command repository to the shell and binds the manual menu item and
 * both comparison menu items to their commands. It then sets CanExecute to false on the undo,
 * redo, update, accept, save, release, group, read/write and comparison commands.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Utils;

using DRAVEVIO.ParameterComparer;
using DRAVEVIO.ParameterComparer.Commands;



namespace DRAVEVIO.DS.ParameterComparer.AppStartupTasks
{
    /// <summary>
    /// Order 0 is lower than the UI extension site task (1) and the plugin task (2).
    /// </summary>
    [ExecutionOrderAttribute(Order = 0)]
    public class BindCommandsTask : IStartupTask
    {
        private readonly ParameterComparerShell shell;
        private readonly ICommandRepository commandRepository;

        public BindCommandsTask(ICommandRepository commandRepository, ParameterComparerShell shell)
        {
            this.commandRepository = commandRepository;
            this.shell = shell;
        }

        public void Execute()
        {
            // Runs before the bindings below, which fetch their commands through shell.Commands
            // rather than the local repository field.
            shell.SetCommandRepository(commandRepository);
            shell.userManualToolStripMenuItem.BindTo(((ICommandRepository)shell.Commands).GetCommand<OpenManualCommand>(), shell.userManualToolStripMenuItem.Tag);

            // Both comparison items bind the same ComparisonCommand and differ only in the
            // parameter they pass, Address or Name, which selects the comparison key.
            shell.compareByAddressMenuItem.BindTo(((ICommandRepository)shell.Commands).GetCommand<ComparisonCommand>(), ComparisonKeyType.Address);
            shell.compareByNameMenuItem.BindTo(((ICommandRepository)shell.Commands).GetCommand<ComparisonCommand>(), ComparisonKeyType.Name);

            // Sets CanExecute to false on each command listed, including the ComparisonCommand
            // bound above; none of them can run until other code sets it back to true.
            commandRepository.GetCommand<UndoCommand>().CanExecute = false;
            commandRepository.GetCommand<RedoCommand>().CanExecute = false;

            commandRepository.GetCommand<UpdateCommand>().CanExecute = false;
            commandRepository.GetCommand<AcceptCommand>().CanExecute = false;
            commandRepository.GetCommand<SaveChangesCommand>().CanExecute = false;
            commandRepository.GetCommand<MakeReleaseCommand>().CanExecute = false;
            commandRepository.GetCommand<UpdateGroupCommand>().CanExecute = false;
            commandRepository.GetCommand<ReadWriteParameterCommand>().CanExecute = false;
            commandRepository.GetCommand<ComparisonCommand>().CanExecute = false;
        }
    }
}
