/*
 * A WPF user control that shows a horizontally scrolling row of selectable buttons, with left and
 * right scroll buttons. Item source, button template, selected item and an unselect switch are
 * dependency properties that callers can bind. Selection changes from the inner list box go
 * through one handler, which may restore a cleared selection and then raises SelectedItemChanged.
 * Scroll changes recompute whether the scroll buttons are shown and enabled.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace SafetySetting2.View.Controls
{
    public partial class ScrolledButtons : UserControl
    {
        public ScrolledButtons()
        {
            // While the control is loaded, the dispatcher subscription holds a reference to it.
            // Unloaded removes it, and DispatcherShutdownStarted removes both handlers.
            Loaded += ScrolledButtons_Loaded;
            Unloaded += ScrolledButtons_Unloaded;

            InitializeComponent();
            // Runs once right after InitializeComponent so the buttons start in the right state;
            // the method itself returns early if scrollViewerActive is not set yet.
            SetScrollButtonVisibilities();

            listBoxControl.SelectionChanged += listBoxButtons_SelectionChanged;
        }

        public static readonly DependencyProperty ButtonTemplateProperty = DependencyProperty.Register(nameof(ButtonTemplate), typeof(DataTemplate), typeof(ScrolledButtons));
        /// <summary>
        /// With the default of false, the selection handler puts back a selection that was cleared.
        /// </summary>
        public static readonly DependencyProperty AllowUnselectProperty = DependencyProperty.Register(nameof(AllowUnselect), typeof(bool), typeof(ScrolledButtons), new PropertyMetadata(false));
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(ScrolledButtons), new PropertyMetadata(null));
        /// <summary>
        /// Binds two-way by default, so a binding on SelectedItem writes changes back to its source
        /// without Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(ScrolledButtons), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool AllowUnselect
        {
            get { return (bool)GetValue(AllowUnselectProperty); }
            set { SetValue(AllowUnselectProperty, value); }
        }

        public DataTemplate ButtonTemplate
        {
            get { return (DataTemplate)GetValue(ButtonTemplateProperty); }
            set { SetValue(ButtonTemplateProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public event SelectionChangedEventHandler SelectedItemChanged;

        private void listBoxButtons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = sender as ListBox;

            if (listBox == null)
            {
                return;
            }

            // Only a cleared selection is undone; the first removed item is put back only while it
            // is still in Items, so an item taken out of the collection stays unselected.
            if (listBox.SelectedItem == null && !AllowUnselect && e.RemovedItems.Count > 0)
            {
                var item = e.RemovedItems[0];

                if (listBox.Items.Contains(item))
                {
                    // This assignment raises SelectionChanged again inside this handler; that
                    // nested call sees a non-null selection and only forwards its own event.
                    listBox.SelectedItem = item;

                    e.Handled = true;
                }
            }

            if (SelectedItemChanged == null)
            {
                return;
            }

            // Forwards the original sender and args, so after a restore, subscribers get the
            // nested event first and then this one with the removed item.
            SelectedItemChanged(sender, e);
        }

        private void ScrolledButtons_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps repeated Loaded events from stacking duplicate shutdown
            // handlers.
            Dispatcher.ShutdownStarted -= DispatcherShutdownStarted;
            Dispatcher.ShutdownStarted += DispatcherShutdownStarted;
        }

        private void ScrolledButtons_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispatcher.ShutdownStarted -= DispatcherShutdownStarted;
        }

        private void DispatcherShutdownStarted(object sender, EventArgs e)
        {
            // Detaches the selection handler and then this handler itself, so nothing is forwarded
            // once shutdown has begun.
            if (listBoxControl != null)
            {
                listBoxControl.SelectionChanged -= listBoxButtons_SelectionChanged;
            }

            if (Dispatcher != null)
            {
                Dispatcher.ShutdownStarted -= DispatcherShutdownStarted;
            }
        }

        /// <summary>
        /// ScrollChanged also fires when extent or viewport size changes, so resizing refreshes the
        /// buttons as well as scrolling does.
        /// </summary>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            SetScrollButtonVisibilities();
        }

        private void SetScrollButtonVisibilities()
        {
            if (scrollViewerActive == null)
            {
                return;
            }

            // A ScrollableWidth of 0 means the content fits in the viewport, so both buttons are
            // collapsed.
            if (scrollViewerActive.ScrollableWidth == 0)
            {
                MoveLeftButton.Visibility = System.Windows.Visibility.Collapsed;
                MoveRightButton.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                MoveLeftButton.Visibility = System.Windows.Visibility.Visible;
                MoveRightButton.Visibility = System.Windows.Visibility.Visible;

                // Exact comparisons: with ScrollableWidth 120, offset 0 disables left only, offset
                // 120 disables right only, and offset 50 enables both.
                MoveLeftButton.IsEnabled = scrollViewerActive.HorizontalOffset != 0;
                MoveRightButton.IsEnabled = scrollViewerActive.HorizontalOffset != scrollViewerActive.ScrollableWidth;
            }
        }
    }
}
