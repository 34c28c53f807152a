/*
 * A label view built on the shared label base that can lift its header above overlapping elements.
 */
using System.Windows.Controls;

namespace Dravevio.NextGenAP.Controls.Abstract.Primitives
{
    public partial class LabelDisplayControl : LabelControl
    {
        public LabelDisplayControl()
        {
            InitializeComponent();
        }

        public void JustifyHeaderToTop()
        {
            Panel.SetZIndex(this.LabelHeaderTextBlock, 10000);
        }
    }
}
