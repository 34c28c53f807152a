/*
 * Shows a resizable dialog with a multiline text box for comments and an OK button that closes it
 * with DialogResult.OK. The constructor first builds the controls, then applies translated
 * captions over the designer defaults. Comments reads or replaces the text, and both showing the
 * dialog and Clear put keyboard focus in the text box.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls
{
  public class CommentsDialog : ScalableForm, IComponentTextInitialization
  {
    private IContainer components;
    private DRAVEVIO.DriveStartup.Forms.TextBox textBoxComments;
    private DRAVEVIO.DriveStartup.Forms.Button buttonOk;

    public CommentsDialog()
    {
      InitializeComponent();
      InitializeComponentText();
    }

    public virtual string Comments
    {
      get
      {
        return textBoxComments.Text;
      }
      set
      {
        // A null value is stored as an empty string.
        if (value != null)
          textBoxComments.Text = value;
        else
          textBoxComments.Text = string.Empty;
      }
    }

    public virtual void Clear()
    {
      textBoxComments.Text = string.Empty;
      textBoxComments.Focus();
    }

    public virtual void InitializeComponentText()
    {
      // Returns without changing captions once the form has been disposed.
      if (IsDisposed)
        return;
      // Runs after InitializeComponent, so these translated captions replace the designer texts.
      Text = Translator.Translate(EncodedStrings.Get(1576));
      buttonOk.Text = Translator.Translate(EncodedStrings.Get(900));
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      textBoxComments.Focus();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof (CommentsDialog));
      textBoxComments = new DRAVEVIO.DriveStartup.Forms.TextBox();
      buttonOk = new DRAVEVIO.DriveStartup.Forms.Button();
      SuspendLayout();
      textBoxComments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      textBoxComments.BorderStyle = BorderStyle.FixedSingle;
      textBoxComments.Location = new System.Drawing.Point(0, 0);
      textBoxComments.Multiline = true;
      textBoxComments.Name = EncodedStrings.Get(1516);
      textBoxComments.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
      textBoxComments.ScrollBars = ScrollBars.Vertical;
      textBoxComments.Size = new System.Drawing.Size(354, 105);
      textBoxComments.TabIndex = 0;
      buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      buttonOk.DialogResult = DialogResult.OK;
      buttonOk.FlatStyle = FlatStyle.Flat;
      buttonOk.Location = new System.Drawing.Point(273, 111);
      buttonOk.Name = EncodedStrings.Get(1642);
      buttonOk.Size = new System.Drawing.Size(75, 23);
      buttonOk.TabIndex = 2;
      buttonOk.Text = EncodedStrings.Get(1656);
      buttonOk.UseVisualStyleBackColor = true;
      ClientSize = new System.Drawing.Size(354, 137);
      Controls.Add(buttonOk);
      Controls.Add(textBoxComments);
      Icon = (System.Drawing.Icon) resources.GetObject(EncodedStrings.Get(1666));
      Name = EncodedStrings.Get(1690);
      StartPosition = FormStartPosition.CenterParent;
      Text = EncodedStrings.Get(1722);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
