/*
 * Shows a value condition in a property grid that fills the control, with a multiline comment box
 * docked below it.
 */
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Conditions;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors.Conditions
{
    /// <summary>Component, operator and value of the condition in a property grid; its comment below.</summary>
    public class ComponentValueConditionEditor : UserControl
    {
        public ComponentValueConditionEditor(object condition)
        {
            var valueCondition = (ComponentValueCondition)condition;
            var comment = new TextBox { Dock = DockStyle.Bottom, Multiline = true, Height = 60, Text = valueCondition.Comment };
            // Each change writes the comment straight into the condition, so no save step is
            // needed; the grid edits the same object.
            comment.TextChanged += (s, e) => valueCondition.Comment = comment.Text;
            Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, HelpVisible = false, PropertySort = PropertySort.Alphabetical, SelectedObject = condition });
            Controls.Add(comment);
        }
    }
}
