/*
 * Code-behind for an icon drawn in XAML; the base constructor receives the automation id before
 * InitializeComponent loads the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Logique d'interaction pour MotorGrayIcon.xaml
    /// </summary>
    public partial class MotorGrayIcon : IconBase
    {
        public MotorGrayIcon(string automationId) : base(automationId)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes null as the automation id.
        /// </summary>
        public MotorGrayIcon() : base(null)
        {
            InitializeComponent();
        }
    }
}
