using System;

namespace Dravevio.NextGenAP.Controls
{
    /// <summary>
    /// An interface that controls the ability to store states of an entity in order to restore to a state later on.
    /// </summary>
    public interface IUndoRedoManager
    {
        /// <summary>
        /// This event is fired when a state is saved.
        /// </summary>
        event EventHandler UndoStateSaved;

        /// <summary>
        /// This event is fired when an undo operation has occurred.
        /// </summary>
        event EventHandler Undone;

        /// <summary>
        /// This event is fired when a redo operation has occurred.
        /// </summary>
        event EventHandler Redone;

        /// <summary>
        /// Peeks at the sequence state order from the undo stack
        /// </summary>
        /// <returns>The order of the state</returns>
        int PeekSequenceStateOrderFromUndoStack();

        /// <summary>
        /// Peeks at the sequence state order from the redo stack
        /// </summary>
        /// <returns>The order of the state</returns>
        int PeekSequenceStateOrderFromRedoStack();

        /// <summary>
        /// Restores the state removed from the redo stack on the diagram model.
        /// </summary>
        void RedoState();

        /// <summary>
        /// Restores the state removed from the undo stack on the diagram model.
        /// </summary>
        void UndoState();

        /// <summary>
        /// Saves the state of the model into the undo stack.
        /// </summary>
        /// <param name="stackItemName">The name of the stack item to show to the user.</param>
        /// <param name="prevSequenceState">The previous sequence state for the saving stack item.</param>
        /// <param name="nextSequenceState">The next sequence state for the saving stack item.</param>
        void SaveStateToUndoStack(string stackItemName, int prevSequenceState = -1, int nextSequenceState = -1);

        /// <summary>
        /// Clears the redo stack.
        /// </summary>
        void ClearRedoStack();

        /// <summary>
        /// Clears the undo and redo stacks.
        /// </summary>
        void ClearUndoRedoStacks();

        /// <summary>
        /// Gets the size of undo stack.
        /// </summary>
        /// <returns>The number of states for the undo stack</returns>
        int GetUndoStackCount();

        /// <summary>
        /// Gets the size of redo stack.
        /// </summary>
        /// <returns>The number of states for the redo stack</returns>
        int GetRedoStackCount();
    }
}
