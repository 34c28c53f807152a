/*
 * Holds a selection flag and a Visual for one item as WPF dependency properties, so bindings and
 * styles can observe and set them.
 */
using System.Windows.Controls;
using Printing.ViewModel;

using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using Core;

namespace Printing.ViewModel {
    public class PageSelectionVm : DependencyObject {
        public static readonly DependencyProperty IsSelectedProperty;
        public static readonly DependencyProperty PageImageProperty;
        /// <summary>
        /// The wrappers rely on the static constructor having registered these fields before any
        /// instance reads or writes them.
        /// </summary>
        public bool IsSelected { get { return (bool)GetValue(IsSelectedProperty); } set { SetValue(IsSelectedProperty, value); } }
        public Visual PageImage { get { return (Visual)GetValue(PageImageProperty); } set { SetValue(PageImageProperty, value); } }

        public PageSelectionVm() {

        }

        static PageSelectionVm() {
            // Defaults to true, so a new instance counts as selected until cleared.
            IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(PageSelectionVm), new UIPropertyMetadata(true));
            PageImageProperty = DependencyProperty.Register("PageImage", typeof(Visual), typeof(PageSelectionVm), new UIPropertyMetadata(null));
        }

    }
}
