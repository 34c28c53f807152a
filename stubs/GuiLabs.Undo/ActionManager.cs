// Stand-in for GuiLabs.Undo (undo/redo library, not served by NuGet): the undo and redo stacks.
using System.Collections.Generic;

namespace GuiLabs.Undo
{
    public class ActionManager
    {
        private readonly Stack<IAction> undoStack = new Stack<IAction>();
        private readonly Stack<IAction> redoStack = new Stack<IAction>();
        internal readonly Stack<Transaction> OpenTransactions = new Stack<Transaction>();

        public bool CanUndo => undoStack.Count > 0;

        public bool CanRedo => redoStack.Count > 0;

        /// <summary>Runs the action and records it; inside a transaction it joins the transaction's step.</summary>
        public void RecordAction(IAction action)
        {
            action.Execute();
            if (OpenTransactions.Count > 0)
            {
                OpenTransactions.Peek().Actions.Add(action);
                return;
            }

            Push(action);
        }

        public void Undo()
        {
            if (!CanUndo)
            {
                return;
            }

            var action = undoStack.Pop();
            action.UnExecute();
            redoStack.Push(action);
        }

        public void Redo()
        {
            if (!CanRedo)
            {
                return;
            }

            var action = redoStack.Pop();
            action.Execute();
            undoStack.Push(action);
        }

        internal void Push(IAction action)
        {
            undoStack.Push(action);
            redoStack.Clear();
        }
    }
}
