/*
 * Lets the user choose which parameters to show with two check boxes, Online and Modified, both
 * checked at start, and reports the choice as a bit mask in Filter. The designer code leaves both
 * labels empty, and the constructor fills them from the translator straight afterwards.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class ActualParametersFilter : UserControl, IComponentTextInitialization
    {
        // The bits of Filter.
        [System.Flags]
        public enum Filtering
        {
            Online = 1,
            Modified = 2
        }

        public ActualParametersFilter()
        {
            InitializeComponent();
            InitializeComponentText();
        }

        public virtual void InitializeComponentText()
        {
            // Skipped once disposed, so a later call to retranslate does not touch disposed check
            // boxes.
            if (!IsDisposed)
            {
                _onlineCheckBox.Text = Translator.Translate(LocalizableKey.OnlineOption);
                _modifiedCheckBox.Text = Translator.Translate(LocalizableKey.Modified);
            }
        }

        /// <summary>
        /// Sets one bit for each checked box: both checked gives 3, only Modified gives 2, and
        /// neither gives 0.
        /// </summary>
        public virtual int Filter =>
            0 | (_onlineCheckBox.Checked
                ? (int)Filtering.Online
                : 0) | (_modifiedCheckBox.Checked
                ? (int)Filtering.Modified
                : 0);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._onlineCheckBox = new DRAVEVIO.DriveStartup.Forms.CheckBox();
            this._modifiedCheckBox = new DRAVEVIO.DriveStartup.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _onlineCheckBox
            // 
            this._onlineCheckBox.AutoSize = true;
            this._onlineCheckBox.Checked = true;
            this._onlineCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._onlineCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._onlineCheckBox.Location = new System.Drawing.Point(9, 15);
            this._onlineCheckBox.Name = "_onlineCheckBox";
            this._onlineCheckBox.Size = new System.Drawing.Size(106, 17);
            this._onlineCheckBox.TabIndex = 0;
            this._onlineCheckBox.Text = string.Empty;
            this._onlineCheckBox.UseVisualStyleBackColor = true;
            // 
            // _modifiedCheckBox
            // 
            this._modifiedCheckBox.AutoSize = true;
            this._modifiedCheckBox.Checked = true;
            this._modifiedCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._modifiedCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._modifiedCheckBox.Location = new System.Drawing.Point(9, 50);
            this._modifiedCheckBox.Name = "_modifiedCheckBox";
            this._modifiedCheckBox.Size = new System.Drawing.Size(117, 17);
            this._modifiedCheckBox.TabIndex = 1;
            this._modifiedCheckBox.Text = string.Empty;
            this._modifiedCheckBox.UseVisualStyleBackColor = true;
            // 
            // ActualParametersFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._modifiedCheckBox);
            this.Controls.Add(this._onlineCheckBox);
            this.Name = "ActualParametersFilter";
            this.Size = new System.Drawing.Size(152, 82);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Forms.CheckBox _onlineCheckBox;
        private DRAVEVIO.DriveStartup.Forms.CheckBox _modifiedCheckBox;
    }
}
