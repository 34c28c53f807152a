/*
 * Cancelable event data for a drag-drop at a given row, with a settable Data payload.
 */
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Controls.Api.Parameters
{
    public class DragDropEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Cancel starts false here, as the base default constructor leaves it.
        /// </summary>
        public DragDropEventArgs(int row)
        {
            Row = row;
        }

        public DragDropEventArgs(bool cancel, int row)
            :base(cancel)
        {
            Row = row;
        }


        public object Data { get; set; }
        public int Row { get; private set; }
    }
}
