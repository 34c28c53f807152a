using System.Windows;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// The window PasswordWindowProvider shows: its DataContext is the provider, which takes the
    /// typed password (a PasswordBox does not bind it).
    /// </summary>
    public partial class PasswordWindow : Window
    {
        public PasswordWindow(IEventAggregator eventAggregator)
        {
            InitializeComponent();
        }

        private void PasswordInput_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is PasswordWindowProvider provider)
            {
                provider.Password = PasswordInput.Password;
            }
        }
    }
}
