/*
 * Sets up a fixed-size window, binds its localization provider to the supplied event aggregator,
 * and lets the user move the window by dragging with the left mouse button.
 */
using Core.Lib.Localization;
using Microsoft.Practices.Prism.PubSubEvents;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;


namespace Core.UserControls.Dialogs
{
    /// <summary>  Interaction logic for SelectDriveWindow.xaml </summary>
    public partial class SelectDriveWindow : Window, IComponentConnector
    {
        public SelectDriveWindow(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            // FindResource throws when the key is missing, so the null check only guards a
            // resource stored as null.
            var localProvider = (LocalizationProvider)this.FindResource("ResourceProvider");
            if(localProvider!=null)
                localProvider.Initialize(eventAggregator, this);
        }
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button starts DragMove, and other buttons go to the base handler
            // alone.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
    }
}
