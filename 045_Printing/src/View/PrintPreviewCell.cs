/*
 * Preview cell for one printed page. Setting PageImage triggers OnPageImageChanged, which wraps
 * the new visual in a white, black-edged border with a 15-unit margin. That border becomes the
 * child of the cell's vbox element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace Printing.View {
    public partial class PrintPreviewCell {
        /// <summary>
        /// The property name comes from a resource string, and its default value is null.
        /// </summary>
        public static readonly DependencyProperty PageImageProperty = DependencyProperty.Register(Printing.Resources.Items.PageImage as string, typeof(Visual), typeof(PrintPreviewCell), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPageImageChanged)));
        public PrintPreviewCell() { InitializeComponent();
        }

        private static void OnPageImageChanged(DependencyObject target, DependencyPropertyChangedEventArgs arguments) {
            PrintPreviewCell printPreviewCell = target as PrintPreviewCell;
            if (printPreviewCell == null) { return; }
            Border border = new Border();
            border.Background = System.Windows.Media.Brushes.White;
            border.BorderBrush = System.Windows.Media.Brushes.Black;
            border.BorderThickness = new System.Windows.Thickness(2.0);
            border.Margin = new System.Windows.Thickness(15.0);
            // A null value leaves the vbox showing whatever it held before.
            if (arguments.NewValue != null) {
                // If the value cannot be made the border's child, for example because it is not a
                // UIElement, the exception is swallowed and the cell keeps its previous content.
                try { border.Child = (System.Windows.UIElement)arguments.NewValue;
                } catch { return; } printPreviewCell.vbox.Child = border; } }
                public Visual PageImage {
                    get { return (Visual)GetValue(PageImageProperty); }
                    set { SetValue(PageImageProperty, value); }
    }
}
}
