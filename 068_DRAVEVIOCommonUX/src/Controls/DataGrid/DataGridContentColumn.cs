/*
 * Builds cells from the "DataGridContentColumn" DataTemplate found through the owning grid's
 * resources. When the column has a Binding, it is applied to the Content of the template element
 * named "BindingElement". Editing and display cells are built the same way.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DRAVEVIO.CommonUX.AttachedProperties;
using DRAVEVIO.CommonUX.Generated.Icons;

namespace DRAVEVIO.CommonUX.Controls.DataGrid
{
    public class DataGridContentColumn : DataGridColumn
    {
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // FindResource throws if the key is missing. Each call loads a fresh element tree from
            // the template.
            FrameworkElement element =
                (DataGridOwner.FindResource("DataGridContentColumn") as DataTemplate).LoadContent() as FrameworkElement;

            // Without a Binding the element keeps whatever content the template gives it.
            if (Binding != null)
                BindingOperations.SetBinding(element.FindName("BindingElement") as FrameworkElement, ContentPresenter.ContentProperty,
                    Binding);

            return element;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement element =
                (DataGridOwner.FindResource("DataGridContentColumn") as DataTemplate).LoadContent() as FrameworkElement;

            if (Binding != null)
                BindingOperations.SetBinding(element.FindName("BindingElement") as FrameworkElement, ContentPresenter.ContentProperty,
                    Binding);

            return element;
        }
    }
}
