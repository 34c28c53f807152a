/*
 * Walks up from a WPF element to the nearest ancestor of type T. It follows the visual tree first
 * and switches to the logical tree when an element has no visual parent. Null results when the
 * input is null or no match is found.
 */
using System.Windows;
using System.Windows.Media;

namespace DCTx80_Assistant.ViewModel
{
    public static class FrameworkElementExtensions
    {
        public static T GetParent<T>(this FrameworkElement element) where T : FrameworkElement
        {
            if (element == null) return null;

            var parent = VisualTreeHelper.GetParent(element) as FrameworkElement;

            // Once the visual chain ends, the search continues from this element in the logical
            // tree and never goes back to the visual tree.
            if (parent == null) return GetParent2<T>(element);

            if (parent is T) return parent as T;

            return GetParent<T>(parent);
        }

        private static T GetParent2<T>(object element) where T : FrameworkElement
        {
            if (element == null) return null;

            var parent = LogicalTreeHelper.GetParent((DependencyObject)element) as FrameworkElement;

            if (parent == null)
            {
                return null;
            }

            if (parent is T)
            {
                return parent as T;
            }

            return GetParent2<T>(parent);
        }
    }
}
