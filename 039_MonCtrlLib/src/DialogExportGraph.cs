/*
 * Builds a fixed-border dialog where the user chooses which signals (all or visible) and which
 * samples (all, visible or between cursors) to export, and enters a free-text comment. The caller
 * reads the choices afterwards through the internal controls and the public properties. On load,
 * every caption is replaced with a localized string from MonitorControl. The dialog is shown and
 * hidden through the IDialogExportGraph interface.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace MonCtrlLib {
   class DialogExportGraph : Form, IDialogExportGraph {
      #region Designer
      private System.ComponentModel.IContainer components;
      internal RadioButton radioButtonAllSignals;
      internal RadioButton radioButtonVisibleSignals;
      internal GroupBox groupBoxSignals;
      internal GroupBox groupBoxSamples;
      internal RadioButton radioButtonVisibleSamples;
      internal RadioButton radioButtonAllSamples;
      internal RadioButton radioButtonBetweenCursors;
      private Button buttonExport;
      private Button buttonCancel;
      internal Label labelComment;
      internal TextBox textBoxComment;

      private void InitializeComponent() {
         radioButtonAllSignals = new RadioButton();
         radioButtonVisibleSignals = new RadioButton();
         groupBoxSignals = new GroupBox();
         groupBoxSamples = new GroupBox();
         radioButtonBetweenCursors = new RadioButton();
         radioButtonVisibleSamples = new RadioButton();
         radioButtonAllSamples = new RadioButton();
         buttonExport = new Button();
         buttonCancel = new Button();
         labelComment = new Label();
         textBoxComment = new TextBox();
         groupBoxSignals.SuspendLayout();
         groupBoxSamples.SuspendLayout();
         SuspendLayout();
         // radioButtonAllSignals
         radioButtonAllSignals.AutoSize = true;
         radioButtonAllSignals.Location = new Point(29, 29);
         radioButtonAllSignals.Name = "radioButtonAllSignals";
         radioButtonAllSignals.Size = new Size(36, 17);
         radioButtonAllSignals.TabIndex = 0;
         radioButtonAllSignals.TabStop = true;
         radioButtonAllSignals.Text = "All";
         radioButtonAllSignals.UseVisualStyleBackColor = true;
         // radioButtonVisibleSignals
         radioButtonVisibleSignals.AutoSize = true;
         radioButtonVisibleSignals.Location = new Point(29, 52);
         radioButtonVisibleSignals.Name = "radioButtonVisibleSignals";
         radioButtonVisibleSignals.Size = new Size(55, 17);
         radioButtonVisibleSignals.TabIndex = 1;
         radioButtonVisibleSignals.TabStop = true;
         radioButtonVisibleSignals.Text = "Visible";
         radioButtonVisibleSignals.UseVisualStyleBackColor = true;
         // groupBoxSignals
         groupBoxSignals.Controls.Add(radioButtonAllSignals);
         groupBoxSignals.Controls.Add(radioButtonVisibleSignals);
         groupBoxSignals.Location = new Point(12, 12);
         groupBoxSignals.Name = "groupBoxSignals";
         groupBoxSignals.Size = new Size(108, 102);
         groupBoxSignals.TabIndex = 2;
         groupBoxSignals.TabStop = false;
         groupBoxSignals.Text = "Signals";
         // groupBoxSamples
         groupBoxSamples.Controls.Add(radioButtonBetweenCursors);
         groupBoxSamples.Controls.Add(radioButtonVisibleSamples);
         groupBoxSamples.Controls.Add(radioButtonAllSamples);
         groupBoxSamples.Location = new Point(136, 12);
         groupBoxSamples.Name = "groupBoxSamples";
         groupBoxSamples.Size = new Size(165, 102);
         groupBoxSamples.TabIndex = 3;
         groupBoxSamples.TabStop = false;
         groupBoxSamples.Text = "Samples";
         // radioButtonBetweenCursors
         radioButtonBetweenCursors.AutoSize = true;
         radioButtonBetweenCursors.Location = new Point(41, 66);
         radioButtonBetweenCursors.Name = "radioButtonBetweenCursors";
         radioButtonBetweenCursors.Size = new Size(104, 17);
         radioButtonBetweenCursors.TabIndex = 2;
         radioButtonBetweenCursors.TabStop = true;
         radioButtonBetweenCursors.Text = "Between cursors";
         radioButtonBetweenCursors.UseVisualStyleBackColor = true;
         // radioButtonVisibleSamples
         radioButtonVisibleSamples.AutoSize = true;
         radioButtonVisibleSamples.Location = new Point(41, 43);
         radioButtonVisibleSamples.Name = "radioButtonVisibleSamples";
         radioButtonVisibleSamples.Size = new Size(55, 17);
         radioButtonVisibleSamples.TabIndex = 1;
         radioButtonVisibleSamples.TabStop = true;
         radioButtonVisibleSamples.Text = "Visible";
         radioButtonVisibleSamples.UseVisualStyleBackColor = true;
         // radioButtonAllSamples
         radioButtonAllSamples.AutoSize = true;
         radioButtonAllSamples.Location = new Point(41, 20);
         radioButtonAllSamples.Name = "radioButtonAllSamples";
         radioButtonAllSamples.Size = new Size(36, 17);
         radioButtonAllSamples.TabIndex = 0;
         radioButtonAllSamples.TabStop = true;
         radioButtonAllSamples.Text = "All";
         radioButtonAllSamples.UseVisualStyleBackColor = true;
         // buttonExport
         buttonExport.DialogResult = DialogResult.OK;
         buttonExport.Location = new Point(41, 171);
         buttonExport.Name = "buttonExport";
         buttonExport.Size = new Size(75, 23);
         buttonExport.TabIndex = 4;
         buttonExport.Text = "Export";
         buttonExport.UseVisualStyleBackColor = true;
         buttonExport.Click += new EventHandler(OnClickCancel);
         // buttonCancel
         buttonCancel.DialogResult = DialogResult.Cancel;
         buttonCancel.Location = new Point(182, 171);
         buttonCancel.Name = "buttonCancel";
         buttonCancel.TabIndex = 5;
         buttonCancel.Text = "Cancel";
         buttonCancel.UseVisualStyleBackColor = true;
         // labelComment
         labelComment.AutoSize = true;
         labelComment.Location = new Point(12, 121);
         labelComment.Name = "labelComment";
         labelComment.Size = new Size(54, 13);
         labelComment.TabIndex = 6;
         labelComment.Text = "Comment";
         // textBoxComment
         textBoxComment.Location = new Point(12, 137);
         textBoxComment.Name = "textBoxComment";
         textBoxComment.Size = new Size(287, 20);
         textBoxComment.TabIndex = 7;
         // DialogExportGraph
         AutoScaleDimensions = new SizeF(6F, 13F);
         AutoScaleMode = AutoScaleMode.Font;
         ClientSize = new Size(311, 204);
         Controls.Add(textBoxComment);
         Controls.Add(labelComment);
         Controls.Add(buttonCancel);
         Controls.Add(buttonExport);
         Controls.Add(groupBoxSamples);
         Controls.Add(groupBoxSignals);
         Name = "DialogExportGraph";
         Text = "DialogExportGraph";
         Load += new EventHandler(OnLanguageChanged);
         groupBoxSignals.ResumeLayout(false);
         groupBoxSignals.PerformLayout();
         groupBoxSamples.ResumeLayout(false);
         groupBoxSamples.PerformLayout();
         ResumeLayout(false);
         PerformLayout();
      }
      #endregion Designer
      #region Constructor
      /// <summary>
      /// InitializeComponent must run first, because every control used below is created there.
      /// </summary>
      internal DialogExportGraph(Boolean allowSelectionAllSamples) {
         InitializeComponent();
         FormBorderStyle = FormBorderStyle.FixedDialog;

         // Each group box holds its radio buttons in its own container, so selecting a button in
         // one group leaves the other group untouched.
         radioButtonAllSignals.Select();
         radioButtonBetweenCursors.Select();

         // When this is false, the "All" samples option can't be chosen, which leaves only the
         // visible or between-cursors options.
         radioButtonAllSamples.Enabled = allowSelectionAllSamples;
      }
      #endregion Constructor
      #region Events --------
      /// <summary>
      /// Wired to the Export button's Click event, not to Cancel.
      /// </summary>
      private void OnClickCancel(Object s, EventArgs e) {
         Close();
      }
      /// <summary>
      /// Runs on Load, so the captions set in InitializeComponent only show until the form first
      /// loads.
      /// </summary>
      private void OnLanguageChanged(Object sender, EventArgs e) {

         Text = MonitorControl.GetLangString("EXPORT_GRAPH");

         groupBoxSignals.Text = MonitorControl.GetLangString("EXPORT_GRAPH_DIALOG_SIGNALS");
         radioButtonAllSignals.Text = MonitorControl.GetLangString("EXPORT_GRAPH_ALL_SIGNALS");
         radioButtonVisibleSignals.Text = MonitorControl.GetLangString("EXPORT_GRAPH_VISIBLE_SIGNALS");

         groupBoxSamples.Text = MonitorControl.GetLangString("EXPORT_GRAPH_DIALOG_SAMPLES");
         radioButtonBetweenCursors.Text = MonitorControl.GetLangString("EXPORT_GRAPH_BETWEEN_CURSORS");
         radioButtonAllSamples.Text = MonitorControl.GetLangString("EXPORT_GRAPH_ALL_SIGNALS");
         radioButtonVisibleSamples.Text = MonitorControl.GetLangString("EXPORT_GRAPH_VISIBLE_SIGNALS");

         labelComment.Text = MonitorControl.GetLangString("EXPORT_GRAPH_USER_COMMENT");

         buttonCancel.Text = MonitorControl.GetLangString("EXPORT_GRAPH_DIALOG_CANCEL");
         buttonExport.Text = MonitorControl.GetLangString("EXPORT_GRAPH_DIALOG_EXPORT");

      }
      #endregion EventHandler
      public RadioButton RadioButtonAllSamples { get { return radioButtonAllSamples; } }
      public RadioButton RadioButtonVisibleSamples { get { return radioButtonVisibleSamples; } }

      public TextBox TextBoxComment { get { return textBoxComment; } }

      protected override void Dispose(Boolean disposing) {
         if(disposing && components != null) components.Dispose();
         base.Dispose(disposing);
      }
      #region IDialogExportGraph Members -----------------
      /// <summary>
      /// These explicit interface members simply forward to the Form methods of the same names.
      /// </summary>
      DialogResult IDialogExportGraph.ShowDialog() {
         return ShowDialog();
      }
      void IDialogExportGraph.Show() {
         Show();
      }
      void IDialogExportGraph.Hide() {
         Hide();
      }
      #endregion IDialogExportGraph Members --------------
   }

}
