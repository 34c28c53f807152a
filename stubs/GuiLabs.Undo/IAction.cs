// Stand-in for GuiLabs.Undo (undo/redo library, not served by NuGet): an action the ActionManager records.
namespace GuiLabs.Undo
{
    public interface IAction
    {
        void Execute();

        void UnExecute();
    }
}
