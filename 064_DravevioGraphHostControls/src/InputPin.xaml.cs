using System.Windows;
using System.Windows.Controls;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// A common GraphHost input pin rendered in a single line.
    /// </summary>
    public partial class InputPin : GraphHostPin
    {
        public InputPin()
        {
            InitializeComponent();

            ConnectorAttachmentPoint = new System.Windows.Point(0, 8);
            // The line runs 32 pixels from the connector at the left to the block side at the
            // right, at mid height 8.
            InternalAttachmentPoint = new Point(32, 8);
        }
    }
}
