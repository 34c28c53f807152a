/*
 * Keeps a bounded list of undo/redo entries used as a stack: Push appends to the end and drops the
 * oldest entry at the front once full. Pop and Peek read from the end, ItemAtOrNull reads by
 * index, and each returns null instead of throwing when there is no item.
 */
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Dravevio.NextGenAP.Core.UndoRedo
{
    public class UndoRedoStack : List<UndoRedoStackItem>
    {
        private readonly int _capasity;

        public UndoRedoStack(int capacity)
        {
            if (capacity > 0)
            {
                _capasity = capacity;
            }
        }

        public void Push(SequenceHostState state, string name, int prevSequenceState, int nextSequenceState)
        {
            // At capacity the front item is removed before adding, so with capacity 3 and three
            // items a push keeps three, discarding the first.
            if (Count == _capasity)
            {
                RemoveAt(0);
            }
            Add(
                new UndoRedoStackItem(state, name, prevSequenceState, nextSequenceState));
        }

        public UndoRedoStackItem Pop()
        {
            if (Count == 0)
            {
                return null;
            }
            var item = this.Last();
            RemoveAt(Count - 1);
            return item;
        }

        internal UndoRedoStackItem Peek()
        {
            if (Count == 0)
            {
                return null;
            }
            return this.Last();
        }

        internal UndoRedoStackItem ItemAtOrNull(int index)
        {
            if (Count == 0 || index < 0 || index >= Count)
            {
                return null;
            }
            return this[index];
        }
    }
}
