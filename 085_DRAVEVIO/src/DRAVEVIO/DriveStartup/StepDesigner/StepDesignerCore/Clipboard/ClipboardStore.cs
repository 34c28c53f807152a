/*
 * Keeps copied items of any type in an in-memory list, appending each batch in call order until
 * Clear empties it.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Clipboard
{
    public class ClipboardStore<T>
    {
        private readonly List<T> _localClipboard = new List<T>();

        internal bool IsEmpty()
        {
            return !this._localClipboard.Any<T>();
        }

        internal void AddItems(params T[] objToAdd)
        {
            this._localClipboard.AddRange(objToAdd);
        }

        internal void Clear()
        {
            this._localClipboard.Clear();
        }

        internal IEnumerable<T> AsEnumerable()
        {
            // Returns the list itself rather than a copy, so callers see any later additions or
            // clears.
            return this._localClipboard;
        }
    }
}
