using System.Windows;
using System.Windows.Controls;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// A GraphHost control pin, attached at its top edge.
    /// </summary>
    public partial class ControlPin : GraphHostPin
    {
        public ControlPin()
        {
            InitializeComponent();
            // The connector sits at the top centre of the 16x16 pin, where its vertical line
            // starts.
            this.ConnectorAttachmentPoint = new Point(8, 0);
        }
    }
}
