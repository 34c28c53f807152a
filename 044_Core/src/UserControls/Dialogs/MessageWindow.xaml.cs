using System.Windows;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// The window MessageWindowProvider shows: its DataContext is the provider, whose commands get
    /// the window as parameter to close it.
    /// </summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow(IEventAggregator eventAggregator)
        {
            InitializeComponent();
        }
    }
}
