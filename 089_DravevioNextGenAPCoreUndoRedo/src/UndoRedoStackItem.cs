/*
 * Holds one undo/redo entry: a host state, a name and two sequence-state orders, set by the
 * constructor and changeable through public setters.
 */
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;

namespace Dravevio.NextGenAP.Core.UndoRedo
{
    public class UndoRedoStackItem
    {
        public SequenceHostState SequenceHostState { get; set; }

        public string ItemName { get; set; }

        public int SelectedSequenceStateOrder { get; set; }

        public int NextSequenceStateOrder { get; set; }

        public UndoRedoStackItem(SequenceHostState state, string name, int selectedSequenceStateOrder, int nextSequenceStateOrder)
        {
            SequenceHostState = state;
            ItemName = name;
            // UndoRedoStack.Push passes its prevSequenceState argument here.
            SelectedSequenceStateOrder = selectedSequenceStateOrder;
            NextSequenceStateOrder = nextSequenceStateOrder;
        }
    }
}
