/*
 * Keeps separate undo and redo histories of sequence-diagram snapshots for each sequence host,
 * keyed by the host's Id. Each operation resolves the current host again through
 * SequenceHostHelper, so it works on the stacks of whichever host is current at call time.
 * SaveStateToUndoStack snapshots the host and clears its redo history. UndoState and RedoState pop
 * a snapshot, push the live state onto the opposite stack under the popped item's name and orders,
 * then rebuild the host from the popped snapshot through RestoreSequence. Events are raised after
 * each save, undo or redo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io.StateProvider;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Io;

namespace Dravevio.NextGenAP.Core.UndoRedo
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so every importer gets its own
    /// set of stacks.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IUndoRedoManager))]
    public class UndoRedoManager : IUndoRedoManager
    {
        private DiagramStateProvider _diagramStateProvider;

        /// <summary>
        /// Both dictionaries use the same host-Id key, so a host's undo and redo stacks are
        /// independent of other hosts' stacks.
        /// </summary>
        private Dictionary<string, UndoRedoStack> _undoStacks;
        private Dictionary<string, UndoRedoStack> _redoStacks;

        public event EventHandler UndoStateSaved;
        public event EventHandler Undone;
        public event EventHandler Redone;

        /// <summary>
        /// Reading this property has a side effect: the first read for a host Id creates an empty
        /// stack, built with 50, and stores it.
        /// </summary>
        private UndoRedoStack UndoStack
        {
            get
            {
                var stackId = ((BaseHost)SequenceHostHelper.Resolve().GetHost()).Id.ToString();

                if (_undoStacks.ContainsKey(stackId))
                {
                    return _undoStacks[stackId];
                }

                var stack = new UndoRedoStack(50);
                _undoStacks.Add(stackId, stack);
                return stack;
            }
        }

        private UndoRedoStack RedoStack
        {
            get
            {
                var stackId = ((BaseHost)SequenceHostHelper.Resolve().GetHost()).Id.ToString();

                if (_redoStacks.ContainsKey(stackId))
                {
                    return _redoStacks[stackId];
                }

                var stack = new UndoRedoStack(50);
                _redoStacks.Add(stackId, stack);
                return stack;
            }
        }

        /// <summary>
        /// The state provider is created once here and reused to both capture and restore
        /// snapshots.
        /// </summary>
        public UndoRedoManager()
        {
            _diagramStateProvider = new DiagramStateProvider();

            _undoStacks = new Dictionary<string, UndoRedoStack>();
            _redoStacks = new Dictionary<string, UndoRedoStack>();
        }

        public void UndoState()
        {
            // The wait cursor stays on until the restore finishes, and it is also cleared on the
            // early return for an empty stack.
            Mouse.OverrideCursor = Cursors.Wait;

            if (UndoStack.Count == 0)
            {
                Mouse.OverrideCursor = null;
                return;
            }

            var host = (SequenceHost)SequenceHostHelper.Resolve().GetHost();

            var undoRedoStackItem = (UndoRedoStackItem)UndoStack.Pop();
            // The live state is captured before the restore overwrites it, so redo can return to
            // exactly this point.
            var sequenceHostState = _diagramStateProvider.GetSequenceHostState(host);

            // The redo entry reuses the popped item's name and both orders, so redo reports the
            // same label and orders as the step that was undone.
            RedoStack.Push(sequenceHostState,
                undoRedoStackItem.ItemName,
                undoRedoStackItem.SelectedSequenceStateOrder,
                undoRedoStackItem.NextSequenceStateOrder);

            RestoreSequence(undoRedoStackItem, host);
            
            Undone?.Invoke(this, EventArgs.Empty);

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Rebuilds the host's contents from a stored snapshot and is shared by undo and redo.
        /// </summary>
        private void RestoreSequence(UndoRedoStackItem undoRedoStackItem, SequenceHost host)
        {
            // Restore the previous state of the SequenceHost
            _diagramStateProvider.RestoreFromState(undoRedoStackItem.SequenceHostState, out var tasks, out var currentElement, host.ConnectionFactory, out var connections);

            // Without an ItemsSource the restored elements go straight into Items; with an
            // ObservableCollection of SequenceStateElement they go into that collection instead.
            // Any other ItemsSource type gets neither; connections are added below only without an ItemsSource.
            if (host.ItemsSource == null)
            {
                host.Items.Clear();
                foreach (var task in tasks)
                {
                    host.Items.Add(task);
                }

                if (host.Items.Count > 0)
                    host.SelectSequenceState(host.Items.OfType<SequenceStateElement>().First());

                // If currentElement is not a SequenceStateElement, this becomes null and the
                // back-reference below is skipped.
                host.BaseProgramSequenceState = currentElement as SequenceStateElement;

                if (host.BaseProgramSequenceState != null)
                    host.BaseProgramSequenceState.SequenceHost = host;
            }
            else if (host.ItemsSource is ObservableCollection<SequenceStateElement> tasksView)
            {
                tasksView.Clear();
                foreach (var task in tasks)
                {
                    // A restored task that is not a SequenceStateElement is added to the
                    // collection as null.
                    tasksView.Add(task as SequenceStateElement);
                }

                if (tasksView.Count > 0)
                    host.SelectSequenceState(tasksView.First());

                host.BaseProgramSequenceState = currentElement as SequenceStateElement;

                if (host.BaseProgramSequenceState != null)
                    host.BaseProgramSequenceState.SequenceHost = host;
            }

            // Resolve all connections
            if (host.ItemsSource == null)
                connections.ForEach(x => host.Items.Add(x));

            // Runs after the elements are rebuilt and recalculates parent-state links for outputs
            // from the host's new states.
            SequenceHost.UpdateParentStateForStOutputs(host.GetSequenceStates().ToList());
        }

        /// <summary>
        /// Returns -1 when the stack is empty, so callers must treat -1 as having no target.
        /// </summary>
        public int PeekSequenceStateOrderFromUndoStack()
        {
            return UndoStack.Count == 0
                ? -1
                : UndoStack.Peek().SelectedSequenceStateOrder;
        }

        public void RedoState()
        {
            Mouse.OverrideCursor = Cursors.Wait;

            if (RedoStack.Count == 0)
            {
                Mouse.OverrideCursor = null;
                return;
            }

            var host = (SequenceHost)SequenceHostHelper.Resolve().GetHost();

            var undoRedoStackItem = (UndoRedoStackItem)RedoStack.Pop();

            var sequenceHostState = _diagramStateProvider.GetSequenceHostState(host);

            UndoStack.Push(sequenceHostState,
                undoRedoStackItem.ItemName,
                undoRedoStackItem.SelectedSequenceStateOrder,
                undoRedoStackItem.NextSequenceStateOrder);

            RestoreSequence(undoRedoStackItem, host);

            Redone?.Invoke(this, EventArgs.Empty);

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Redo peeks the next order while undo peeks the selected one. For example, saving with
        /// prev 3 and next 5 makes the undo peek return 3; after an undo, the redo peek returns 5.
        /// </summary>
        public int PeekSequenceStateOrderFromRedoStack()
        {
            return RedoStack.Count == 0
                ? -1
                : RedoStack.Peek().NextSequenceStateOrder;
        }

        /// <summary>
        /// When both orders are left at -1, the active state's order is stored as both values;
        /// otherwise the two given values are stored as passed.
        /// </summary>
        public void SaveStateToUndoStack(string stackItemName, int prevSequenceState = -1, int nextSequenceState = -1)
        {
            var host = (SequenceHost)SequenceHostHelper.Resolve().GetHost();

            // A null host returns before the redo stack is cleared, so nothing changes.
            if (host is null)
            {
                return;
            }

            var sequenceHostState = _diagramStateProvider.GetSequenceHostState(host);

            // A new change starts a new branch, so any redo history for this host is dropped.
            ClearRedoStack();

            if (prevSequenceState == -1 && nextSequenceState == -1)
            {
                var selectedSequenceStateOrder = SequenceHost.GetOrderOfActiveSequenceState(host);

                UndoStack.Push(sequenceHostState, stackItemName, selectedSequenceStateOrder, selectedSequenceStateOrder);
            }
            else
            {
                UndoStack.Push(sequenceHostState, stackItemName, prevSequenceState,
                    nextSequenceState);
            }

            if (UndoStateSaved != null)
            {
                UndoStateSaved(this, EventArgs.Empty);
            }
        }

        public void ClearRedoStack()
        {
            RedoStack.Clear();
        }

        /// <summary>
        /// Only the current host's two stacks are emptied; entries kept for other hosts stay as
        /// they are.
        /// </summary>
        public void ClearUndoRedoStacks()
        {
            UndoStack.Clear();
            RedoStack.Clear();
        }

        /// <summary>
        /// Like the other members, this count is for the current host and creates an empty stack if
        /// none exists yet.
        /// </summary>
        public int GetUndoStackCount()
        {
            return UndoStack.Count;
        }

        public int GetRedoStackCount()
        {
            return RedoStack.Count;
        }
    }
}
