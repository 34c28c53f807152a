using System;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Core.Lib.Localization;

namespace Core.Modules.WindowManager.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Core.Lib.Events;

    /// <summary>
    /// Interaction logic for WindowContentBlocker.xaml
    /// </summary>
    public partial class WindowContentBlocker : UserControl
    {
        /// <summary>
        /// The default is an empty string, so the bound TextBlock shows nothing until a caller sets
        /// TextContent.
        /// </summary>
        public static readonly DependencyProperty TextContentProperty = DependencyProperty.Register("TextContent", typeof(string), typeof(WindowContentBlocker), new UIPropertyMetadata(string.Empty));

        private IEventAggregator eventAggregator;

        /// <summary>
        /// The localization provider
        /// </summary>
        private LocalizationProvider localizationProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowContentBlocker" /> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.<see cref="IEventAggregator" /></param>
        public WindowContentBlocker(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.eventAggregator = eventAggregator;
            // FindResource throws if the key is missing, so the x:Key in the XAML must stay
            // "TranslationProvider"; InitializeComponent must run first or the resource does not
            // exist yet.
            this.localizationProvider = (LocalizationProvider)FindResource("TranslationProvider");
            // The provider receives the event aggregator and this control, so Dispose should be
            // called when the control is discarded to release it.
            this.localizationProvider.Initialize(this.eventAggregator, this);
        }

        /// <summary>
        /// Event handler for close button click event
        /// </summary>
        public event EventHandler<RoutedEventArgs> CloseView;

        /// <summary>
        /// Event handler for rescan button click event
        /// </summary>
        public event EventHandler<RoutedEventArgs> RescanView;

        /// <summary>
        /// Gets or sets UI text content for the window content blocker.
        /// </summary>
        public string TextContent
        {
            get { return (string)GetValue(TextContentProperty); }
            set { SetValue(TextContentProperty, value); }
        }

        /// <summary>
        /// Changes visibility of the content blocker
        /// </summary>
        /// <param name="sender">Caller</param>
        /// <param name="e">Content visibility property</param>
        public void ChangeVisibility(object sender, ContentActiveEventArgs e)
        {
            // The blocker is the inverse of the content state: active content collapses it so the
            // content is usable, inactive content shows it on top.
            if (e.IsActive)
            {
                // Collapsed rather than Hidden, so the blocker takes no layout space and does not
                // take the content's mouse input.
                this.Visibility = Visibility.Collapsed;
                return;
            }

            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Releases the localization provider.
        /// </summary>
        public void Dispose()
        {
            if (this.localizationProvider != null)
            {
                this.localizationProvider.Dispose();
            }
        }

        /// <summary>
        /// Closes the view.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void CloseView_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing. A fresh RoutedEventArgs is raised with
            // this control as sender, so handlers never see the button's original event.
            if (this.CloseView != null)
            {
                this.CloseView(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Requests a rescan of the view.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void RescanView_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as close: the click is silently ignored when nothing subscribed to
            // RescanView.
            if (this.RescanView != null)
            {
                this.RescanView(this, new RoutedEventArgs());
            }
        }
    }
}
