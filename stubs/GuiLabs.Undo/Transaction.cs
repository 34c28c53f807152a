// Stand-in for GuiLabs.Undo (undo/redo library, not served by NuGet): groups the actions recorded
// while it is open into one undo step, committed when it is disposed.
using System;
using System.Collections.Generic;

namespace GuiLabs.Undo
{
    public class Transaction : IAction, IDisposable
    {
        private readonly ActionManager manager;
        private bool closed;

        private Transaction(ActionManager manager)
        {
            this.manager = manager;
        }

        internal List<IAction> Actions { get; } = new List<IAction>();

        public static Transaction Create(ActionManager actionManager)
        {
            var transaction = new Transaction(actionManager);
            actionManager.OpenTransactions.Push(transaction);
            return transaction;
        }

        public void Execute()
        {
            foreach (var action in Actions)
            {
                action.Execute();
            }
        }

        public void UnExecute()
        {
            for (var i = Actions.Count - 1; i >= 0; i--)
            {
                Actions[i].UnExecute();
            }
        }

        public void Dispose()
        {
            if (closed)
            {
                return;
            }

            closed = true;
            manager.OpenTransactions.Pop();
            if (Actions.Count == 0)
            {
                return;
            }

            // A nested transaction becomes one action of the enclosing one.
            if (manager.OpenTransactions.Count > 0)
            {
                manager.OpenTransactions.Peek().Actions.Add(this);
            }
            else
            {
                manager.Push(this);
            }
        }
    }
}
