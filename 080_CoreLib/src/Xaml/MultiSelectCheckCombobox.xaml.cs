using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Core.Lib.Xaml
{
    /// <summary>
    /// Interaktionslogik für MultiselectCombobox.xaml
    /// </summary>
    public partial class MultiSelectComboBox : ComboBox
    {
        public static readonly DependencyProperty DefaultTextProperty =
            DependencyProperty.Register("DefaultText", typeof(string), typeof(MultiSelectComboBox), new UIPropertyMetadata(string.Empty));

        public string DefaultText { get => (string)GetValue(DefaultTextProperty); set => SetValue(DefaultTextProperty, value); }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            DisplayText();
        }

        public MultiSelectComboBox()
        {
            InitializeComponent();
            // Runs before any ItemsSource is set, so the initial text is DefaultText as it stands
            // at construction.
            DisplayText();
        }

        private void DisplayText()
        {
            // With no ItemsSource, the control shows DefaultText instead of a joined list.
            if (ItemsSource == null)
            {
                Text = DefaultText;
                return;
            }
            var selectedList = new List<string>();
            // Any ItemsSource sequence is walked, generic or not.
            System.Collections.IEnumerable collection = ItemsSource;
            foreach (var item in collection)
            {
                // Items that do not implement IMultiSelectComboBoxItem are skipped, as are
                // unticked ones.
                if (!(item is IMultiSelectComboBoxItem checkItem) || !checkItem.IsSelected)
                    continue;
                selectedList.Add(checkItem.Title);
            }
            // Ticked titles are joined in source order, e.g. "A, C" when A and C are ticked; with
            // none ticked, DefaultText is shown.
            Text = selectedList.Count > 0 ? string.Join(", ", selectedList) : DefaultText;
        }

        /// <summary>
        /// Checkbox here handles visual multiple selection. Mouseclicks <see cref="Xaml/MultiSelectCheckCombobox.xaml"/>
        /// The checkbox handler fires a new selectionchanged event here to manipulate the actual combobox's selection behavior.
        /// An unchecked item is reported as removed, a checked item as added.
        /// Then allows the standard selectionchanged behavior.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxClick(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if ( cb == null)
            {
                return;
            }

            // A three-state checkbox in the indeterminate state reports null and is ignored.
            bool? isChecked = cb?.IsChecked;

            if (isChecked == null)
            {
                return;
            }

            bool checkedState = isChecked.Value;

            if (cb.DataContext == null)
            {
                return;
            }

            var RemovedItems = new List<object>();
            var AddedItems = new List<object>();

            if (checkedState)
            {
                AddedItems.Add(cb?.DataContext);
            }
            else
            {
                RemovedItems.Add(cb?.DataContext);
            }

            SelectionChangedEventArgs eventArg =
                    new SelectionChangedEventArgs(Selector.SelectionChangedEvent, RemovedItems, AddedItems)
                    {
                        Source = this
                    };

            // Called directly instead of being raised, so the text is refreshed but SelectedItem
            // stays unchanged.
            OnSelectionChanged(eventArg);

        }
    }
}
