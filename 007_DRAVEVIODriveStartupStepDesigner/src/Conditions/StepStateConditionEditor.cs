/*
 * Shows a condition in a property grid above a multiline text box, split horizontally, and copies
 * every edit in the box back to the condition's Comment. The constructor runs InitializeComponent
 * first so the grid and box exist, then loads both from the same selected item.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors.Conditions
{
  public class StepStateConditionEditor : UserControl
  {
    private ICondition _condition = null;
    private System.ComponentModel.IContainer components = null;
    private DRAVEVIO.DriveStartup.Forms.SplitContainer splitContainerStepStateEditors;
    private DRAVEVIO.DriveStartup.Forms.TextBox textBoxWrapper1;
    private System.Windows.Forms.PropertyGrid propertyGrid1;

    public StepStateConditionEditor(object selectedItem)
    {
      InitializeComponent();
      // The cast throws if the item is not an ICondition; a null item passes the cast but fails
      // when Comment is read.
      _condition = (ICondition)selectedItem;
      propertyGrid1.SelectedObject = selectedItem;
      propertyGrid1.HelpVisible = false;
      propertyGrid1.PropertySort = PropertySort.Alphabetical;
      // A new non-empty value raises TextChanged, which writes this same comment back to the
      // condition.
      textBoxWrapper1.Text = _condition.Comment;
    }

    private void textBoxWrapper1_TextChanged(object sender, EventArgs e)
    {
      // The cast assumes the sender derives from the Windows Forms TextBox.
      _condition.Comment = ((System.Windows.Forms.TextBox)sender).Text;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private static string ResolveString(int id)
    {
      return (string)oLuSYDhhXVXlkiJAZQ.sr8L6e2oqB3NQ2Ja1c.Hl2AqWJ562(id);
    }

    private void InitializeComponent()
    {
      this.splitContainerStepStateEditors = new DRAVEVIO.DriveStartup.Forms.SplitContainer();
      this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
      this.textBoxWrapper1 = new DRAVEVIO.DriveStartup.Forms.TextBox();
      this.splitContainerStepStateEditors.Panel1.SuspendLayout();
      this.splitContainerStepStateEditors.Panel2.SuspendLayout();
      this.splitContainerStepStateEditors.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainerStepStateEditors
      // 
      this.splitContainerStepStateEditors.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainerStepStateEditors.Location = new System.Drawing.Point(0, 0);
      this.splitContainerStepStateEditors.Name = ResolveString(9952);
      this.splitContainerStepStateEditors.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainerStepStateEditors.Panel1
      // 
      this.splitContainerStepStateEditors.Panel1.Controls.Add(this.propertyGrid1);
      // 
      // splitContainerStepStateEditors.Panel2
      // 
      this.splitContainerStepStateEditors.Panel2.Controls.Add(this.textBoxWrapper1);
      this.splitContainerStepStateEditors.Size = new System.Drawing.Size(150, 150);
      this.splitContainerStepStateEditors.SplitterDistance = 75;
      this.splitContainerStepStateEditors.TabIndex = 0;
      // 
      // propertyGrid1
      // 
      this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertyGrid1.HelpVisible = false;
      this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
      this.propertyGrid1.Name = ResolveString(10442);
      this.propertyGrid1.Size = new System.Drawing.Size(150, 75);
      this.propertyGrid1.TabIndex = 0;
      // 
      // textBoxWrapper1
      // 
      this.textBoxWrapper1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.textBoxWrapper1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.textBoxWrapper1.Location = new System.Drawing.Point(0, 0);
      this.textBoxWrapper1.Multiline = true;
      this.textBoxWrapper1.Name = ResolveString(826);
      this.textBoxWrapper1.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
      this.textBoxWrapper1.Size = new System.Drawing.Size(150, 71);
      this.textBoxWrapper1.TabIndex = 0;
      this.textBoxWrapper1.TextChanged += new System.EventHandler(this.textBoxWrapper1_TextChanged);
      // 
      // StepStateConditionEditor
      // 
      this.Controls.Add(this.splitContainerStepStateEditors);
      this.Name = ResolveString(10470);
      this.splitContainerStepStateEditors.Panel1.ResumeLayout(false);
      this.splitContainerStepStateEditors.Panel2.ResumeLayout(false);
      this.splitContainerStepStateEditors.Panel2.PerformLayout();
      this.splitContainerStepStateEditors.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
