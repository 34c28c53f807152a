/*
 * Hosts one editor control above a one-pixel separator and an Apply button, and turns button
 * clicks into its own Apply event. The constructor measures the space around the editor panel, and
 * the Editor setter uses those margins to size the container to fit. Text setup translates the
 * button caption and passes on to the editor if it also supports text setup.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Button = DRAVEVIO.DriveStartup.Forms.Button;
using Panel = DRAVEVIO.DriveStartup.Forms.Panel;

namespace DRAVEVIO.DriveStartup.Controls
{
  internal class EditorContainer : UserControl, IComponentTextInitialization
  {
    private Control editor;
    private int heightOffset;
    private int widthOffset;
    private IContainer components;
    private Panel pnlEditorContainer;
    private Panel pnlButtonContainer;
    private Button btnApply;

    public EditorContainer()
    {
      this.InitializeComponent();
      // The margins come from the designer sizes: 183 − 177 = 6 wide and 175 − 141 = 34 high, so
      // they must be read after InitializeComponent.
      this.heightOffset = this.Height - this.pnlEditorContainer.Height;
      this.widthOffset = this.Width - this.pnlEditorContainer.Width;
    }

    private void ButtonClick(object sender, EventArgs e)
    {
      this.Apply(this, e);
    }

    public virtual Control Editor
    {
      get => this.editor;
      set
      {
        this.pnlEditorContainer.Controls.Clear();
        // The size is read before Fill docking changes it, so a 200×100 editor gives a 206×134
        // container.
        this.Size = new Size(this.widthOffset + value.Width, this.heightOffset + value.Height);
        value.Dock = DockStyle.Fill;
        this.pnlEditorContainer.Controls.Add(value);
        this.editor = value;
      }
    }

    /// <summary>
    /// The empty default handler lets ButtonClick raise Apply without a null check.
    /// </summary>
    public virtual event EventHandler Apply = (sender, e) => { };

    public virtual void InitializeComponentText()
    {
      if (this.IsDisposed)
        return;
      this.btnApply.Text = Translator.Translate(nameof (Editor));
      if (this.Editor is IComponentTextInitialization editor)
        editor.InitializeComponentText();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.pnlEditorContainer = new Panel();
      this.pnlButtonContainer = new Panel();
      this.btnApply = new Button();
      this.SuspendLayout();
      this.pnlEditorContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.pnlEditorContainer.AutoSize = true;
      this.pnlEditorContainer.Location = new System.Drawing.Point(3, 3);
      this.pnlEditorContainer.Name = "pnlEditorContainer";
      this.pnlEditorContainer.Size = new System.Drawing.Size(177, 141);
      this.pnlEditorContainer.TabIndex = 0;
      this.pnlButtonContainer.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.pnlButtonContainer.BackColor = SystemColors.ControlText;
      this.pnlButtonContainer.Location = new System.Drawing.Point(3, 146);
      this.pnlButtonContainer.Name = "pnlButtonContainer";
      this.pnlButtonContainer.Size = new System.Drawing.Size(177, 1);
      this.pnlButtonContainer.TabIndex = 0;
      this.btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnApply.FlatStyle = FlatStyle.Flat;
      this.btnApply.Location = new System.Drawing.Point(129, 151);
      this.btnApply.Name = "btnApply";
      this.btnApply.Size = new System.Drawing.Size(51, 21);
      this.btnApply.TabIndex = 1;
      this.btnApply.Text = "Apply";
      this.btnApply.UseVisualStyleBackColor = true;
      this.btnApply.Click += new EventHandler(this.ButtonClick);
      this.AutoScaleDimensions = new SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.btnApply);
      this.Controls.Add(this.pnlButtonContainer);
      this.Controls.Add(this.pnlEditorContainer);
      this.Name = "EditorContainer";
      this.Size = new System.Drawing.Size(183, 175);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
