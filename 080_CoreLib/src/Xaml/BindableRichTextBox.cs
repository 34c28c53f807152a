using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Core.Lib.Xaml
{
    /// <summary>
    /// provides rich text editor bindable control </summary>
    public class BindableRichTextBox : RichTextBox
    {
        #region properties list
        /// <summary>
        /// Returns & sets Document property </summary>
        public FlowDocument BindableDocument { get => GetValue(DocumentProperty) as FlowDocument; set => SetValue(DocumentProperty, value); }

        /// <summary>
        /// provides Document editor property </summary>
        public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register("BindableDocument", typeof(FlowDocument), typeof(BindableRichTextBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnDocumentChanged)));
        #endregion

        /// <summary>
        /// Handles document change event </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="args">Event arguments</param>
        public static void OnDocumentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The callback is registered only on this type, so the check only guards the cast; the
            // property is registered as "BindableDocument" and sits beside the base Document property
            // rather than replacing it.
            if (obj is RichTextBox rtb)
            {
                // A null binding value still gives the editor an empty document, so the editor
                // never shows a missing document.
                rtb.Document = args.NewValue as FlowDocument ?? new FlowDocument();
            }
        }
    }
}
