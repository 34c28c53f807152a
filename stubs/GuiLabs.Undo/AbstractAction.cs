// Stand-in for GuiLabs.Undo (undo/redo library, not served by NuGet): base of the project's actions.
namespace GuiLabs.Undo
{
    public abstract class AbstractAction : IAction
    {
        public void Execute()
        {
            ExecuteCore();
        }

        public void UnExecute()
        {
            UnExecuteCore();
        }

        protected abstract void ExecuteCore();

        protected abstract void UnExecuteCore();
    }
}
