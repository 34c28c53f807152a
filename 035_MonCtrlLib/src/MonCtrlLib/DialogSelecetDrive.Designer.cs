using System.Windows.Forms;

namespace MonCtrlLib
{
    partial class DialogSelecetDrive
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            comboDrive = new ComboBox();
            buttonOk = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            // 
            // comboDrive
            // 
            comboDrive.DropDownStyle = ComboBoxStyle.DropDownList;
            comboDrive.FormattingEnabled = true;
            comboDrive.Location = new System.Drawing.Point(14, 21);
            comboDrive.Name = "comboDrive";
            comboDrive.Size = new System.Drawing.Size(199, 24);
            comboDrive.TabIndex = 0;
            // 
            // buttonOk
            // 
            buttonOk.Location = new System.Drawing.Point(14, 61);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(75, 23);
            buttonOk.TabIndex = 1;
            buttonOk.Text = "OK";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new System.Drawing.Point(138, 61);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // DialogSelecetDrive
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(228, 99);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOk);
            Controls.Add(comboDrive);
            MaximizeBox       = false;
            MinimizeBox       = false;
            Name              = "DialogSelecetDrive";
            StartPosition     = FormStartPosition.Manual;
            Text              = "Select Drive";
            TopMost           = true;
            ResumeLayout(false);
        }

        #endregion

        private ComboBox comboDrive;
        private Button buttonOk;
        private Button buttonCancel;
    }
}
