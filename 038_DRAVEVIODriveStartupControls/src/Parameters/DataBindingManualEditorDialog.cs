/*
 * Shows a small dialog with one text box for a binding path, prefilled from the constructor, plus
 * OK and Cancel buttons that close it by setting DialogResult. After the designer layout, label,
 * button and title texts are replaced with translated strings. The caller reads
 * SelectedDatabinding once the dialog closes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// Manual editor: lets the user type a binding path manually.
    /// </summary>
    public class DataBindingManualEditorDialog : ScalableForm, IComponentTextInitialization
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox tbManualEditorIText;
        private System.Windows.Forms.Label lManualEditorHint;
        private System.Windows.Forms.Button bOKButton;
        private System.Windows.Forms.Button bCancelButton;

        public DataBindingManualEditorDialog(string value)
        {
            // Must run first, because InitializeComponentText and the SelectedDatabinding setter
            // both dereference the controls created here.
            InitializeComponent();
            InitializeComponentText();
            // A null argument becomes an empty string.
            SelectedDatabinding = value ?? string.Empty;
        }

        /// <summary>
        /// Set control text according to current culture/spelling.
        /// </summary>
        public virtual void InitializeComponentText()
        {
            if (IsDisposed)
            {
                return;
            }
            lManualEditorHint.Text = Translator.Translate("L.740_6_ManualEditorDescription");
            bCancelButton.Text = Translator.Translate("L.999_Button_Cancel");
            bOKButton.Text = Translator.Translate("L.999_Button_OK");
            // The window title reuses the hint's translation key.
            Text = Translator.Translate("L.740_6_ManualEditorDescription");
        }

        public virtual string SelectedDatabinding
        {
            // Reads the live text box, so edits show even after Cancel; callers should check
            // DialogResult.
            get { return tbManualEditorIText.Text; }
            set { tbManualEditorIText.Text = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is never assigned here, so the null-conditional call is needed.
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The texts set here are translation keys that InitializeComponentText overwrites, and the
        /// buttons close the dialog through DialogResult alone, with no click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            tbManualEditorIText = new System.Windows.Forms.TextBox();
            lManualEditorHint = new System.Windows.Forms.Label();
            bCancelButton = new System.Windows.Forms.Button();
            bOKButton = new System.Windows.Forms.Button();
            SuspendLayout();

            //
            // tbManualEditorIText
            //
            tbManualEditorIText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            tbManualEditorIText.Location = new System.Drawing.Point(82, 12);
            tbManualEditorIText.Name = "tbManualEditorIText";
            tbManualEditorIText.Size = new System.Drawing.Size(330, 20);
            tbManualEditorIText.TabIndex = 4;
            //
            // lManualEditorHint
            //
            lManualEditorHint.AutoSize = true;
            lManualEditorHint.Location = new System.Drawing.Point(12, 15);
            lManualEditorHint.Name = "lManualEditorHint";
            lManualEditorHint.Size = new System.Drawing.Size(64, 13);
            lManualEditorHint.TabIndex = 5;
            lManualEditorHint.Text = "L.740_6_ManualEditorDescription";
            //
            // bCancelButton
            //
            bCancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            bCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            bCancelButton.Location = new System.Drawing.Point(216, 41);
            bCancelButton.Name = "bCancelButton";
            bCancelButton.Size = new System.Drawing.Size(110, 23);
            bCancelButton.TabIndex = 7;
            bCancelButton.Text = "L.999_Button_Cancel";
            bCancelButton.UseVisualStyleBackColor = true;
            //
            // bOKButton
            //
            bOKButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            bOKButton.Location = new System.Drawing.Point(98, 41);
            bOKButton.Name = "bOKButton";
            bOKButton.Size = new System.Drawing.Size(110, 23);
            bOKButton.TabIndex = 6;
            bOKButton.Text = "L.999_Button_OK";
            bOKButton.UseVisualStyleBackColor = true;
            bOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            //
            // DataBindingManualEditorDialog
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(424, 76);
            Controls.Add(this.bCancelButton);
            Controls.Add(this.bOKButton);
            Controls.Add(this.lManualEditorHint);
            Controls.Add(this.tbManualEditorIText);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            Name = "DataBindingManualEditorDialog";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "L.740_6_ManualEditorDescription";
            MaximumSize = new System.Drawing.Size(430, 100);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
