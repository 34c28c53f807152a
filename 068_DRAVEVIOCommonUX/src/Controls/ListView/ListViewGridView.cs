/*
 * Provides a GridView that keeps column reordering switched off.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.CommonUX.Controls.ListView
{
    public class ListViewGridView : GridView
    {
        static ListViewGridView()
        {
            AllowsColumnReorderProperty.OverrideMetadata(typeof(ListViewGridView), 
                                                new FrameworkPropertyMetadata(AllowsColumnReorderPropertyChanged));
        }

        public ListViewGridView()
        {
            // The default inherited from GridView is true, so the constructor sets false.
            this.AllowsColumnReorder = false;
        }

        private static void AllowsColumnReorderPropertyChanged(DependencyObject sender,
                                                               DependencyPropertyChangedEventArgs args)
        {
            // Any later attempt to set true is undone at once. The reset fires this callback again
            // with false, which ends the loop.
            if ((bool)args.NewValue)
            {
                ((ListViewGridView)sender).AllowsColumnReorder = false;
            }
        }
    }
}
