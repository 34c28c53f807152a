using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    /// <summary>
    /// A menu item that works as a radio button: checking it clears the other radio items of its tool strip,
    /// and clicking it while it is checked leaves it checked.
    /// </summary>
    public class ToolStripRadioButtonMenuItem : ToolStripMenuItem
    {
        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (!Checked || Owner == null)
                return;
            foreach (ToolStripItem item in Owner.Items)
            {
                if (item != this && item is ToolStripRadioButtonMenuItem radioItem)
                    radioItem.Checked = false;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            bool checkOnClick = CheckOnClick;
            CheckOnClick = checkOnClick && !Checked;
            base.OnClick(e);
            CheckOnClick = checkOnClick;
        }
    }
}
