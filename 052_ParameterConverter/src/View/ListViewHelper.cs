using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParameterConverter.View
{
    /// <summary>
    /// ListViewHelper
    /// </summary>
    public static class ListViewHelper
    {
        /// <summary>Performs a search within a ListView for a control in row and column. Returning any element with the given name.</summary>
        /// <param name="listView">ListView to perform search</param>
        /// <param name="column">Column index in the GridView</param>
        /// <param name="row">Row index in the ListView</param>
        /// <param name="name">Name of the object to search</param>
        /// <returns>The element if found, else returns null</returns>
        public static FrameworkElement GetElementFromCellTemplate(ListView listView, int column, int row, string name)
        {
            // The row is checked first, so a row of -1 throws even when the view is not a
            // GridView.
            if (row >= listView.Items.Count || row < 0)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            GridView gridView = listView.View as GridView;
            if (gridView == null)
                return null;

            if (column >= gridView.Columns.Count || column < 0)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            // With virtualisation, rows that are scrolled out of view have no container, so null
            // is returned.
            ListViewItem item = listView.ItemContainerGenerator.ContainerFromItem(listView.Items[row]) as ListViewItem;
            if (item != null)
            {
                GridViewRowPresenter presenter = GetFrameworkElementByName<GridViewRowPresenter>(item);
                if (presenter != null)
                {
                    // The presenter's visual children are assumed to follow column order, with one
                    // ContentPresenter per column.
                    ContentPresenter cp = VisualTreeHelper.GetChild(presenter, column) as ContentPresenter;
                    DataTemplate template = gridView.Columns[column].CellTemplate;
                    if (template != null && cp != null)
                    {
                        // Columns that use DisplayMemberBinding have no CellTemplate and always
                        // give null.
                        return template.FindName(name, cp) as FrameworkElement;
                    }
                }

            }
            // we could not find a cell template that matched
            return null;
        }
        /// <summary>Performs a recursive search within a FrameworkElement for a child which is of type T. The method assumes that there is only one child of the given type in the referenceElement.</summary>
        /// <typeparam name="T">Framework element type to search for</typeparam>
        /// <param name="referenceElement">Reference element to perform search in</param>
        /// <returns>The first element it finds, else returns null</returns>
        private static T GetFrameworkElementByName<T>(FrameworkElement referenceElement) where T : FrameworkElement
        {
            FrameworkElement child = null;

            // Depth-first: the first child whose exact type is T wins, and subclasses of T are not
            // matched.
            for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
            {
                child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                System.Diagnostics.Debug.WriteLine(child);
                if (child != null && child.GetType() == typeof(T))
                {
                    break;
                }
                else if (child != null)
                {
                    child = GetFrameworkElementByName<T>(child);
                    if (child != null && child.GetType() == typeof(T))
                    {
                        break;
                    }
                }
            }
            // When nothing matches, child holds the last child visited, which is not a T, so the
            // cast returns null.
            return child as T;
        }

    }
}
