using System.Windows;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// A Graphhost-Pin rendered with a single line.
    /// (like the name short input pin)
    /// </summary>
    public partial class ShortInputPin : GraphHostPin
    {
        public ShortInputPin()
        {
            InitializeComponent();
            // Same layout as InputPin, but only 16 pixels wide.
            ConnectorAttachmentPoint = new Point(0, 8);
            InternalAttachmentPoint = new Point(16, 8);
        }
    }
}
