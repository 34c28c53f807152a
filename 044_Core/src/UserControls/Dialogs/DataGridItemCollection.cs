namespace Core.UserControls.Dialogs
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class DataGridItemCollection : ObservableCollection<AppParamameterDataGridItem>
    {
        //Need to have an emptu konstructor so the wpf-designer will work
        public DataGridItemCollection () : base()
        { 
        }

        /// <summary>
        /// Copies the rows of the given list into the collection.
        /// </summary>
        public DataGridItemCollection(List<AppParamameterDataGridItem> list):base(list)
        {
        }
    }
}
