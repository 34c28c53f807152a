using System.Windows;
using System.Windows.Controls;

namespace Core.Bluetooth.Icons
{
    /// <summary>
    /// Manager for Bluetooth on icon
    /// </summary>
    public partial class BluetoothOn : UserControl
    {
        #region constructor

        /// <summary>
        /// Holds no logic; the icon comes entirely from its XAML.
        /// </summary>
        public BluetoothOn()
        {
            InitializeComponent();
        }
        #endregion constructor
    }
}
