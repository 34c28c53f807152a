/*
 * An observable list of DataItem objects that can clear or flush every item's data in one pass.
 * Those passes, and the collection's insert, remove and clear steps, run under one lock, so a pass
 * cannot run while another thread changes the list through those steps.
 */
using System.Collections.ObjectModel;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    public class DataItemCollection : ObservableCollection<DataItem>
    {
        /// <summary>
        /// Static, so every DataItemCollection instance shares this one lock, and a bulk pass on
        /// one collection also holds up edits to any other.
        /// </summary>
        private static readonly object SyncObject = new object();

        public void ClearItemsData()
        {
            lock (SyncObject)
            {
                foreach (var item in this)
                    item.Clear();
            }
        }

        public void FlushItemsData()
        {
            lock (SyncObject)
            {
                foreach (var item in this)
                    item.Flush();
            }
        }

        protected override void ClearItems()
        {
            lock (SyncObject)
                base.ClearItems();
        }

        protected override void InsertItem(int index, DataItem item)
        {
            lock (SyncObject)
                base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            lock (SyncObject)
                base.RemoveItem(index);
        }
    }
}
