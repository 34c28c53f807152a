/*
 * Code-behind for a WPF user control whose LostFocus handlers each write a fixed default back into
 * their text box when the user leaves it empty.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace EthernetScannerTool
{
    public partial class HttpTimeoutView : UserControl
    {
        /// <summary>
        /// Defaults are strings because they are assigned straight to TextBox.Text; no value
        /// entered here is parsed or range-checked.
        /// </summary>
        private const string ConnectDefault = "9000";
        private const string InitialRequestDefault = "9000";
        private const string KeepLiveDefault = "4000";
        /// <summary>
        /// This default is far smaller than the others; non-empty text, even non-numeric, is always
        /// kept as typed.
        /// </summary>
        private const string MasterSessionDefault = "10";
        private const string ResolveDefault = "9000";

        public HttpTimeoutView()
        {
            // Builds the controls declared in the matching XAML; must run before any handler reads
            // them.
            InitializeComponent();
        }

        [SuppressMessage("Design", "CA1062:Holen Sie sich die Überprüfung von Nullen, wenn auf Behauptbilder zugegriffen wird", Justification = "<Ausstehend>")]
        private void ConnectTimeout_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only null or empty text resets the box: a lone space is non-empty and stays.
            // Example: clearing the box and tabbing away puts 9000 back.
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                (sender as TextBox).Text = ConnectDefault;
            }
        }

        [SuppressMessage("Design", "CA1062:Holen Sie sich die Überprüfung von Nullen, wenn auf Behauptbilder zugegriffen wird", Justification = "<Ausstehend>")]
        private void InitialRequest_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same reset rule as the connect handler, restoring InitialRequestDefault.
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                (sender as TextBox).Text = InitialRequestDefault;
            }
        }

        [SuppressMessage("Design", "CA1062:Holen Sie sich die Überprüfung von Nullen, wenn auf Behauptbilder zugegriffen wird", Justification = "<Ausstehend>")]
        private void KeepAlive_LostFocus(object sender, RoutedEventArgs e)
        {
            // Empty text becomes KeepLiveDefault, 4000.
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                (sender as TextBox).Text = KeepLiveDefault;
            }
        }

        [SuppressMessage("Design", "CA1062:Holen Sie sich die Überprüfung von Nullen, wenn auf Behauptbilder zugegriffen wird", Justification = "<Ausstehend>")]
        private void MasterSession_LostFocus(object sender, RoutedEventArgs e)
        {
            // Empty text becomes MasterSessionDefault, 10.
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                (sender as TextBox).Text = MasterSessionDefault;
            }
        }

        [SuppressMessage("Design", "CA1062:Holen Sie sich die Überprüfung von Nullen, wenn auf Behauptbilder zugegriffen wird", Justification = "<Ausstehend>")]
        private void Resolve_LostFocus(object sender, RoutedEventArgs e)
        {
            // Empty text becomes ResolveDefault, 9000.
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                (sender as TextBox).Text = ResolveDefault;
            }
        }
    }
}
