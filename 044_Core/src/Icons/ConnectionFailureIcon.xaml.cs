/*
 * Icon control derived from IconBase that passes an optional automation identifier to its base
 * class before loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class ConnectionFailureIcon : IconBase
    {
        public ConnectionFailureIcon(string automationId) : base(automationId)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Parameterless form chains to the other constructor with a null automation identifier.
        /// </summary>
        public ConnectionFailureIcon() : this((string)null)
        {
        }
    }
}
