/*
 * Shows a small dialog where the user picks one file and exposes the chosen path to the caller.
 * The Select button runs an OpenFileDialog and copies its result into a read-only text box, which
 * is the only place the path is kept. On closing, the form sets its own DialogResult from whether
 * that box holds text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Forms;
using TextBox = DRAVEVIO.DriveStartup.Forms.TextBox;

namespace DRAVEVIO.DriveStartup.StepDesigner.Controls.Forms
{
    /// <summary>
    /// Provides form to select file as configuration step.
    /// </summary>
    public class FileSelectorForm : ScalableForm
    {
        /// <summary>
        /// Creates new instance of the class.
        /// </summary>
        public FileSelectorForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent so this header colour replaces whatever the designer
            // code set.
            panel1.BackColor = Color.FromArgb(255, 205, 92, 92);
        }

        /// <summary>
        /// Selected path.
        /// </summary>
        public string SelectedPath
        {
            // Stays empty until a file has been picked, because the box is read-only and only the
            // Select handler writes to it.
            get { return textBox1.Text; }
        }

        #region protected overridings

        /// <inheritdoc/>
        protected override void OnClosing(CancelEventArgs e)
        {
            // This replaces the OK button's own result: pressing OK with no file picked still
            // yields Cancel, and closing by the title-bar button after picking a file yields OK.
            if (string.IsNullOrEmpty(textBox1.Text))
            {
                DialogResult = DialogResult.Cancel;
            }
            else
            {
                DialogResult = DialogResult.OK;
            }

            // Called after setting the result so that Closing handlers see the final value.
            base.OnClosing(e);
        }

        #endregion

        #region events

        private void ButtonSelectFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            // If the dialog is cancelled, the previously chosen path is kept.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                textBox1.Text = dialog.FileName;
            }
        }

        #endregion

        #region disposing

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources. 
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; 
        /// <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The designer code never assigns components, so this check guards the call.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new DRAVEVIO.DriveStartup.Forms.Panel();
            label3 = new DRAVEVIO.DriveStartup.Forms.Label();
            textBox1 = new TextBox();
            label1 = new DRAVEVIO.DriveStartup.Forms.Label();
            ButtonSelectFile = new System.Windows.Forms.Button();
            ButtonOK = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(label3);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(354, 41);
            panel1.TabIndex = 4;
            // 
            // label3
            // 
            label3.DisabledColor = null;
            label3.Dock = System.Windows.Forms.DockStyle.Fill;
            label3.Location = new System.Drawing.Point(0, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(354, 41);
            label3.TabIndex = 5;
            label3.Text = "Please select a file that you would like to import. The file should follow DRAVEVIO file specification format.";
            // 
            // textBox1
            // 
            textBox1.BackColor = System.Drawing.Color.WhiteSmoke;
            textBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            textBox1.Location = new System.Drawing.Point(81, 61);
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            textBox1.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            textBox1.Size = new System.Drawing.Size(182, 20);
            textBox1.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.DisabledColor = null;
            label1.Location = new System.Drawing.Point(12, 63);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(50, 13);
            label1.TabIndex = 2;
            label1.Text = "File path:";
            // 
            // ButtonSelectFile
            // 
            ButtonSelectFile.Location = new System.Drawing.Point(269, 58);
            ButtonSelectFile.Name = "ButtonSelectFile";
            ButtonSelectFile.Size = new System.Drawing.Size(75, 23);
            ButtonSelectFile.TabIndex = 0;
            ButtonSelectFile.Text = "Select...";
            ButtonSelectFile.UseVisualStyleBackColor = true;
            ButtonSelectFile.Click += new System.EventHandler(ButtonSelectFile_Click);
            // 
            // ButtonOK
            // 
            ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            ButtonOK.Location = new System.Drawing.Point(140, 102);
            ButtonOK.Name = "ButtonOK";
            ButtonOK.Size = new System.Drawing.Size(75, 23);
            ButtonOK.TabIndex = 3;
            ButtonOK.Text = "OK";
            ButtonOK.UseVisualStyleBackColor = true;
            // 
            // FileSelectorForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(354, 138);
            Controls.Add(panel1);
            Controls.Add(ButtonOK);
            Controls.Add(label1);
            Controls.Add(textBox1);
            Controls.Add(ButtonSelectFile);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Name = "FileSelectorForm";
            Text = "Select file";
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        // Private members
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button ButtonSelectFile;
        private TextBox textBox1;
        private DRAVEVIO.DriveStartup.Forms.Label label1;
        /// <summary>
        /// Has no click handler; its DialogResult closes the form, and OnClosing then decides the
        /// final result.
        /// </summary>
        private System.Windows.Forms.Button ButtonOK;
        private DRAVEVIO.DriveStartup.Forms.Panel panel1;
        private DRAVEVIO.DriveStartup.Forms.Label label3;
    }
}
