/*
 * Shows the connected condition's description as a label at the top, above a comment box that
 * fills the rest and writes each change back.
 */
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Conditions;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors.Conditions
{
    /// <summary>The drive-is-connected condition has nothing to set: its text and its comment.</summary>
    public class IsConnectedConditionEditor : UserControl
    {
        public IsConnectedConditionEditor(object condition)
        {
            var isConnected = (IsConnectedCondition)condition;
            var comment = new TextBox { Dock = DockStyle.Fill, Multiline = true, Text = isConnected.Comment };
            comment.TextChanged += (s, e) => isConnected.Comment = comment.Text;
            Controls.Add(comment);
            // Added after the Fill box, so the label is docked first and takes the top strip.
            Controls.Add(new Label { Dock = DockStyle.Top, Text = isConnected.Description });
        }
    }
}
