/*
 * Code-behind for an XAML-drawn icon; each constructor hands an automation id to IconBase, which
 * runs before the markup loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Logique d'interaction pour MotorGreenIcon.xaml
    /// </summary>
    public partial class MotorGreenIcon : IconBase
    {
        public MotorGreenIcon(string automationId) : base(automationId)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes null as the automation id.
        /// </summary>
        public MotorGreenIcon() : base(null)
        {
            InitializeComponent();
        }
    }
}
