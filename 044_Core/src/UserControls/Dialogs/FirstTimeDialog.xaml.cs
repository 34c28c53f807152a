namespace Core.UserControls.Dialogs
{
    using Core.Lib.Interface;
    using Core.Properties;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Linq;
    using Core.Lib.Utils;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FirstTimeDialog.xaml
    /// </summary>
    public partial class FirstTimeDialog : ModalDialogControl, IFirstTimeDialog
    {
        public FirstTimeDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// shows the dialog and saves com port to settings.
        /// </summary>
        /// <returns><code>true</code> if the dialog was opened.</returns>
        public new bool ShowDialog()
        {
            this.FillInSerialPorts();

            // Blocks until the dialog closes, so the selection read below is the user's final
            // choice.
            bool result = this.CreateCustomWindow(null, true, true);
            // Settings are saved only when a port is selected; otherwise FirstTime stays set and
            // the dialog will show again.
            if (this.port.SelectedIndex >= 0)
            {
                PortNumber port = this.port.SelectedItem as PortNumber;
                if (port != null)
                {
                    Settings.Default.SerialComPort = port.Number.ToString();
                    Settings.Default.FirstTime = false;
                    Settings.Default.Save();
                }
            }

            return result;
        }

        /// <summary>
        /// Fill the combo box with serial port avilable.
        /// </summary>
        private void FillInSerialPorts()
        {
            // Clears items left from an earlier call; ItemsSource cannot be set while the Items
            // collection still holds entries. A source set by an earlier call is detached first,
            // since Items cannot be cleared while ItemsSource is in use.
            this.port.ItemsSource = null;
            this.port.Items.Clear();

            List<PortNumber> ports = new List<PortNumber>();

            string[] getComPorts = System.IO.Ports.SerialPort.GetPortNames();
            for (int i = 0; i < getComPorts.Length; i++)
            {
                var number = new PortNumber(getComPorts[i]);
                ports.Add(number);
            }

            // Sorts by the parsed number, not the name, so COM10 comes after COM2 rather than
            // before it.
            this.port.ItemsSource = ports.OrderBy(p => p.Number);
        }
    }
}
