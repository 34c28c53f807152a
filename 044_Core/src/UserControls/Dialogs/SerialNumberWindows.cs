/*
 * Sets up a fixed-size window, ties its localization provider to the supplied event aggregator,
 * and lets the window be moved by dragging with the left button.
 */
using Core.Lib.Localization;
using Microsoft.Practices.Prism.PubSubEvents;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Core.UserControls.Dialogs
{
    public partial class SerialNumberWindows : Window, IComponentConnector
    {
        public SerialNumberWindows(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            // The key must resolve through this window's resources or the application's, because
            // FindResource throws when it is absent.
            var localProvider = (LocalizationProvider)this.FindResource("ResourceProvider");
            if (localProvider != null)
                localProvider.Initialize(eventAggregator, this);
        }
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // DragMove runs only for the left button, which must still be held down at that
            // moment.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
    }
}
