/*
 * An editable label built on the shared label base that can lift its content box or name text
 * above overlapping siblings by setting the Panel ZIndex.
 */
using System.Windows.Controls;

namespace Dravevio.NextGenAP.Controls.Abstract.Primitives
{
    public partial class LabelEditControl : LabelControl
    {
        public LabelEditControl()
        {
            InitializeComponent();
        }

        public void JustifyContentToTop() => Panel.SetZIndex(this.LabelContentTextBox, 10000);

        public void JustifyNameToTop() => Panel.SetZIndex(this.LabelNameTextBlock, 10000);
    }
}
