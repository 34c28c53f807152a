using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Forms
{
    /// <summary>
    /// The tool tip the start-up forms place on their controls.
    /// </summary>
    public class ToolTip : System.Windows.Forms.ToolTip
    {
        public ToolTip()
        {
        }

        public ToolTip(IContainer container)
            : base(container)
        {
        }
    }
}
