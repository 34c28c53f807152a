/*
 * Builds text cells from a DataTemplate found through the owning grid's resources. A footer row is
 * detected by its data item being an ObservableCollection<DataGridFooterItem>, and it uses
 * "DataGridFooterTextColumn" instead of "DataGridTextColumn". The column's Binding, when present,
 * goes to TextBlock.Text on the element named "BindingElement". Editing and display cells are
 * built identically.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DRAVEVIO.CommonUX.AttachedProperties;
using DRAVEVIO.CommonUX.Generated.Icons;

namespace DRAVEVIO.CommonUX.Controls.DataGrid
{
    public class DataGridTextColumn : DataGridColumn
    {
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            DataTemplate template = DataGridOwner.FindResource("DataGridTextColumn") as DataTemplate;

            // Generic types are invariant, so an ObservableCollection<DataGridFooterItemText> does
            // not match and gets the normal template.
            if (dataItem is ObservableCollection<DataGridFooterItem>)
                template = DataGridOwner.FindResource("DataGridFooterTextColumn") as DataTemplate;
            
            FrameworkElement element = template.LoadContent() as FrameworkElement;

            if (Binding != null)
                BindingOperations.SetBinding(element.FindName("BindingElement") as FrameworkElement, TextBlock.TextProperty,
                    Binding);

            return element;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            DataTemplate template = DataGridOwner.FindResource("DataGridTextColumn") as DataTemplate;

            if (dataItem is ObservableCollection<DataGridFooterItem>)
                template = DataGridOwner.FindResource("DataGridFooterTextColumn") as DataTemplate;

            FrameworkElement element = template.LoadContent() as FrameworkElement;

            if (Binding != null)
                BindingOperations.SetBinding(element.FindName("BindingElement") as FrameworkElement, TextBlock.TextProperty,
                    Binding);

            return element;
        }
    }
}
