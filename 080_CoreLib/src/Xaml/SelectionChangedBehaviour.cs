namespace Core.Lib.Xaml
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// Provides utility function to easily bind SelectionChangedEvent to an ICommand
    /// </summary>
    public sealed class SelectionChangedBehaviour
    {
        /// <summary>
        /// The callback runs on every value change of the attached property, including a later
        /// change of the command; the SelectionChanged handler is detached before it is attached,
        /// so the selector holds it only once.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(SelectionChangedBehaviour), new PropertyMetadata((PropertyChangedCallback)PropertyChangedCallback));

        // Making sure that no instances can be made
        private SelectionChangedBehaviour()
        {
        }

        public static ICommand GetCommand(DependencyObject element)
        {
            return element == null ? null : (ICommand)element.GetValue(CommandProperty);
        }

        public static void PropertyChangedCallback(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            if (depObj is Selector selector) {
                // Only Selector-derived controls are hooked; on any other element the property is
                // stored but never executes.
                selector.SelectionChanged -= s_Selector_OnSelectionChanged;
                selector.SelectionChanged += s_Selector_OnSelectionChanged;
            }
        }

        public static void SetCommand(DependencyObject element, ICommand command)
        {
            // A null command is ignored rather than stored, so this setter cannot clear a
            // previously set command.
            if (element == null || command == null) {
                return;
            }

            element.SetValue(CommandProperty, command);
        }

        private static void s_Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is Selector selector) {
                // The command is read at event time, so the latest value set on the selector is
                // the one executed, with the selected item or null when nothing is selected.
                if (selector.GetValue(CommandProperty) is ICommand command) {
                    command.Execute(selector.SelectedItem);
                }
            }
        }
    }
}
