/*
 * Shows a fixed-border, always-on-top, screen-centred dialog with a localized title, label and
 * abort button. Clicking the button only sets AbortSearching on the IMonitorControl given to the
 * constructor, so that object must poll the flag to stop the search. Callers use the
 * IDialogSearchData interface, whose explicit ShowDialog, Show and Hide members forward to the
 * Form methods. The form has no control box and the button does not close it, so hiding or closing
 * is left to the caller.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MonCtrlLib {
  /// <summary>
  /// DialogSearchData
  /// </summary>
  internal class DialogSearchData : Form, IDialogSearchData {
    private IMonitorControl MonitorControl;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label labelText;
    private System.Windows.Forms.Button buttonAbortSearching;

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="monitorControl">IMonitorControl</param>
    internal DialogSearchData(IMonitorControl monitorControl) {
      // This must run first because it creates labelText and buttonAbortSearching; the assignments
      // below would otherwise throw NullReferenceException.
      this.InitializeComponent();
      this.MonitorControl = monitorControl;
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      // The global:: prefix is needed because the MonitorControl field hides the class of the same
      // name inside this class.
      this.Text = global::MonCtrlLib.MonitorControl.GetLangString("SearchTitle");
      this.buttonAbortSearching.Text = global::MonCtrlLib.MonitorControl.GetLangString("SearchButtonAbort");
      this.labelText.Text = global::MonCtrlLib.MonitorControl.GetLangString("SearchLabelText");
      this.TopMost = true;
      this.CenterToScreen();
    }

    /// <summary>
    ///  Aufräumarbeiten
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// IDialogSearchData.ShowDialog
    /// </summary>
    DialogResult IDialogSearchData.ShowDialog() {
      // This is modal, so the call blocks until the form is closed.
      return this.ShowDialog();
    }

    /// <summary>
    /// IDialogSearchData.Show
    /// </summary>
    void IDialogSearchData.Show() {
      this.Show();
    }

    /// <summary>
    /// IDialogSearchData.Hide
    /// </summary>
    void IDialogSearchData.Hide() {
      this.Hide();
    }

    /// <summary>
    /// InitializeComponent
    /// </summary>
    private void InitializeComponent() {
      this.labelText = new System.Windows.Forms.Label();
      this.buttonAbortSearching = new System.Windows.Forms.Button();
      this.SuspendLayout();
      //
      // label
      //
      this.labelText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.labelText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelText.Location = new System.Drawing.Point(14, 13);
      this.labelText.Name = "labelText";
      this.labelText.Size = new System.Drawing.Size(416, 30);
      this.labelText.TabIndex = 9;
      this.labelText.Text = "labelText";
      this.labelText.TextAlign = ContentAlignment.MiddleCenter;
      //
      // button
      //
      this.buttonAbortSearching.Location = new System.Drawing.Point(162, 55);
      this.buttonAbortSearching.Name = "buttonAbortSearching";
      this.buttonAbortSearching.Size = new System.Drawing.Size(121, 23);
      this.buttonAbortSearching.TabIndex = 10;
      this.buttonAbortSearching.Text = "buttonAbortSearching";
      this.buttonAbortSearching.UseVisualStyleBackColor = true;
      this.buttonAbortSearching.Click += new EventHandler(buttonAbortSearching_Click);

      //
      // DialogSearchData
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(445, 86);
      this.ControlBox = false;
      this.Controls.Add(this.buttonAbortSearching);
      this.Controls.Add(this.labelText);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DialogSearchData";
      this.Text = "DialogSearchData";
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Event Handler buttonAbortSearching_Click
    /// </summary>
    private void buttonAbortSearching_Click(Object sender, EventArgs e) {
      // This only sets the flag and leaves the dialog open.
      this.MonitorControl.AbortSearching = true;
    }
  }
}
