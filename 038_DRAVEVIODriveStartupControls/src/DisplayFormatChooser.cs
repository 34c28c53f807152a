/*
 * A user control that lets the user pick one display format from six radio buttons in a group box.
 * The constructor builds the controls, applies translated captions, stores a DisplayFormat value
 * in each button's Tag, and then selects the default. SelectedFormat maps between the checked
 * button and its Tag value in both directions, so these Tags must be set before it is used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class DisplayFormatChooser : UserControl, Api.Common.IComponentTextInitialization
    {
        private IContainer components = null;

        public DisplayFormatChooser()
        {
            // This has to run first because it creates the buttons and the group box that every
            // later line uses.
            InitializeComponent();
            InitializeComponentText();
            // Each button's Tag carries the format it stands for. SelectedFormat reads these Tags,
            // so every button inside grpFormat needs one.
            rdFormatFullTextName.Tag = DisplayFormat.Default;
            rdDetailed.Tag = DisplayFormat.FloatingPoint;
            rdWithServiceId.Tag = DisplayFormat.Binary16;
            rdHexadecimal.Tag = DisplayFormat.Hexadecimal;
            rdDecimal.Tag = DisplayFormat.Integer;
            rdWithAsterisks.Tag = DisplayFormat.Binary32;
            // This runs after the Tags are assigned because the setter finds the button to check
            // by comparing Tags.
            SelectedFormat = DisplayFormat.Default;
        }

        public virtual void InitializeComponentText()
        {
            // If the control is already disposed, the method returns without touching its disposed
            // child controls.
            if (IsDisposed) return;
            grpFormat.Text = Translator.Translate("id3147");
            rdWithAsterisks.Text = Translator.Translate("id7208");
            rdWithServiceId.Text = Translator.Translate("id7200");
            rdFormatFullTextName.Text = Translator.Translate("id7202");
            rdHexadecimal.Text = Translator.Translate("id7210");
            rdDetailed.Text = Translator.Translate("id7204");
            rdDecimal.Text = Translator.Translate("id7206");
        }

        public virtual DisplayFormat SelectedFormat
        {
            // First throws InvalidOperationException when no button in the group is checked.
            get { return (DisplayFormat)grpFormat.Controls.OfType<RadioButton>().First(rb => rb.Checked).Tag; }
            set
            {
                // First throws if no button's Tag equals the value, for example a format that is
                // not one of the six.
                grpFormat.Controls.OfType<RadioButton>().First(rb => (DisplayFormat)rb.Tag == value).Checked = true;
            }
        }
        protected override void Dispose(bool disposing)
        {
            // The InitializeComponent method shown here never assigns components, so it stays null
            // and this branch is skipped.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.grpFormat = new DRAVEVIO.DriveStartup.Forms.GroupBox();
            this.rdFormatFullTextName = new DRAVEVIO.DriveStartup.Forms.RadioButton();
            this.rdDetailed = new DRAVEVIO.DriveStartup.Forms.RadioButton();
            this.rdWithServiceId = new DRAVEVIO.DriveStartup.Forms.RadioButton();
            this.rdHexadecimal = new DRAVEVIO.DriveStartup.Forms.RadioButton();
            this.rdDecimal = new DRAVEVIO.DriveStartup.Forms.RadioButton();
            this.rdWithAsterisks = new DRAVEVIO.DriveStartup.Forms.RadioButton();
            this.grpFormat.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpFormat
            // 
            this.grpFormat.Controls.Add(this.rdWithAsterisks);
            this.grpFormat.Controls.Add(this.rdFormatFullTextName);
            this.grpFormat.Controls.Add(this.rdDecimal);
            this.grpFormat.Controls.Add(this.rdHexadecimal);
            this.grpFormat.Controls.Add(this.rdWithServiceId);
            this.grpFormat.Controls.Add(this.rdDetailed);
            this.grpFormat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpFormat.Location = new System.Drawing.Point(0, 0);
            this.grpFormat.Name = "grpFormat";
            this.grpFormat.Size = new System.Drawing.Size(184, 181);
            this.grpFormat.TabIndex = 0;
            this.grpFormat.TabStop = false;
            this.grpFormat.Text = "Setting name format";
            // 
            // rdFormatFullTextName
            // 
            this.rdFormatFullTextName.AutoSize = true;
            this.rdFormatFullTextName.Location = new System.Drawing.Point(17, 24);
            this.rdFormatFullTextName.Name = "rdFormatFullTextName";
            this.rdFormatFullTextName.Size = new System.Drawing.Size(59, 17);
            this.rdFormatFullTextName.TabIndex = 4;
            this.rdFormatFullTextName.TabStop = true;
            this.rdFormatFullTextName.Text = "Apl.ID: ";
            this.rdFormatFullTextName.UseVisualStyleBackColor = true;
            // 
            // rdDetailed
            // 
            this.rdDetailed.AutoSize = true;
            this.rdDetailed.Location = new System.Drawing.Point(17, 50);
            this.rdDetailed.Name = "rdDetailed";
            this.rdDetailed.Size = new System.Drawing.Size(89, 17);
            this.rdDetailed.TabIndex = 0;
            this.rdDetailed.TabStop = true;
            this.rdDetailed.Text = "Detailed (p1)";
            this.rdDetailed.UseVisualStyleBackColor = true;
            // 
            // rdWithServiceId
            // 
            this.rdWithServiceId.AutoSize = true;
            this.rdWithServiceId.Location = new System.Drawing.Point(17, 76);
            this.rdWithServiceId.Name = "rdWithServiceId";
            this.rdWithServiceId.Size = new System.Drawing.Size(58, 17);
            this.rdWithServiceId.TabIndex = 1;
            this.rdWithServiceId.TabStop = true;
            this.rdWithServiceId.Text = "10.1.1";
            this.rdWithServiceId.UseVisualStyleBackColor = true;
            // 
            // rdHexadecimal
            // 
            this.rdHexadecimal.AutoSize = true;
            this.rdHexadecimal.Location = new System.Drawing.Point(17, 102);
            this.rdHexadecimal.Name = "rdHexadecimal";
            this.rdHexadecimal.Size = new System.Drawing.Size(86, 17);
            this.rdHexadecimal.TabIndex = 2;
            this.rdHexadecimal.TabStop = true;
            this.rdHexadecimal.Text = "Hexadecimal";
            this.rdHexadecimal.UseVisualStyleBackColor = true;
            // 
            // rdDecimal
            // 
            this.rdDecimal.AutoSize = true;
            this.rdDecimal.Location = new System.Drawing.Point(17, 128);
            this.rdDecimal.Name = "rdDecimal";
            this.rdDecimal.Size = new System.Drawing.Size(66, 17);
            this.rdDecimal.TabIndex = 3;
            this.rdDecimal.TabStop = true;
            this.rdDecimal.Text = "Decimal";
            this.rdDecimal.UseVisualStyleBackColor = true;
            // 
            // rdWithAsterisks
            // 
            this.rdWithAsterisks.AutoSize = true;
            this.rdWithAsterisks.Location = new System.Drawing.Point(17, 154);
            this.rdWithAsterisks.Name = "rdWithAsterisks";
            this.rdWithAsterisks.Size = new System.Drawing.Size(66, 17);
            this.rdWithAsterisks.TabIndex = 5;
            this.rdWithAsterisks.TabStop = true;
            this.rdWithAsterisks.Text = "****.****";
            this.rdWithAsterisks.UseVisualStyleBackColor = true;
            // 
            // DisplayFormatChooser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpFormat);
            this.Name = "DisplayFormatChooser";
            this.Size = new System.Drawing.Size(184, 181);
            this.grpFormat.ResumeLayout(false);
            this.grpFormat.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DRAVEVIO.DriveStartup.Forms.GroupBox grpFormat;
        private DRAVEVIO.DriveStartup.Forms.RadioButton rdFormatFullTextName;
        private DRAVEVIO.DriveStartup.Forms.RadioButton rdWithAsterisks;
        private DRAVEVIO.DriveStartup.Forms.RadioButton rdDecimal;
        private DRAVEVIO.DriveStartup.Forms.RadioButton rdHexadecimal;
        private DRAVEVIO.DriveStartup.Forms.RadioButton rdWithServiceId;
        private DRAVEVIO.DriveStartup.Forms.RadioButton rdDetailed;
    }
}
