using System.Windows;
using System.Windows.Controls;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// A common GraphHost output pin rendered in a single line.
    /// </summary>
    public partial class OutputPin : GraphHostPin
    {
        public OutputPin()
        {
            InitializeComponent();

            // This mirrors InputPin: the block side is at the left and the connector at the right
            // end of the 32-pixel line.
            InternalAttachmentPoint = new Point(0, 8);
            ConnectorAttachmentPoint = new System.Windows.Point(32, 8);
        }
    }
}
