/*
 * Provides a selectable pane button with a caption, an icon and a selection flag. When its Checked
 * handler runs, it raises LeftPaneButtonSelectedEvent with the current Text, so subscribers learn
 * which entry was picked by its caption.
 */
using System.Windows;
using System.Windows.Controls;
using DRAVEVIO.CommonUX.Generated.Icons;

namespace DRAVEVIO.CommonUX.Controls.LeftPane
{
    public partial class LeftPaneButton
    {
        /// <summary>
        /// Listeners get only the text, so two buttons with equal captions cannot be told apart.
        /// </summary>
        public delegate void LeftPaneButtonSelected(string text);
        public event LeftPaneButtonSelected LeftPaneButtonSelectedEvent;

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
            typeof(string), typeof(LeftPaneButton));

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon",
            typeof(IconType), typeof(LeftPaneButton));

        /// <summary>
        /// Defaults to false; the Checked handler raises the event but does not change this value.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected",
            typeof(bool), typeof(LeftPaneButton), new PropertyMetadata(false));

        public LeftPaneButton()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public IconType Icon
        {
            get => (IconType) GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public bool IsSelected
        {
            get => (bool) GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        private void Button_OnChecked(object sender, RoutedEventArgs e)
        {
            // Does nothing when no handler is subscribed; Text is null if it was never set.
            LeftPaneButtonSelectedEvent?.Invoke(Text);
        }
    }
}
