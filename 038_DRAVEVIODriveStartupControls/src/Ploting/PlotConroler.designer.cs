namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    partial class PlotConroler
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolTip = new DRAVEVIO.DriveStartup.Forms.ToolTip();
            this.pauseButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.commentsButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.stopButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.startButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.SuspendLayout();
            // 
            // pauseButton
            // 
            this.pauseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pauseButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pauseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.pauseButton.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.Pause;
            this.pauseButton.Location = new System.Drawing.Point(34, 0);
            this.pauseButton.Name = "NxqqvUKl1D";
            this.pauseButton.Size = new System.Drawing.Size(28, 23);
            this.pauseButton.TabIndex = 8;
            this.pauseButton.UseVisualStyleBackColor = false;
            this.pauseButton.Click += new System.EventHandler(this.PauseButton_Click);
            // 
            // commentsButton
            // 
            this.commentsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.commentsButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.commentsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.commentsButton.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.Comments;
            this.commentsButton.Location = new System.Drawing.Point(102, 0);
            this.commentsButton.Name = "Q59qy7LtS4";
            this.commentsButton.Size = new System.Drawing.Size(28, 23);
            this.commentsButton.TabIndex = 9;
            this.commentsButton.UseVisualStyleBackColor = false;
            this.commentsButton.Click += new System.EventHandler(this.CommentsButton_Click);
            // 
            // stopButton
            // 
            this.stopButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.stopButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.stopButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.stopButton.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.Stop;
            this.stopButton.Location = new System.Drawing.Point(68, 0);
            this.stopButton.Name = "QjSq8fmftH";
            this.stopButton.Size = new System.Drawing.Size(28, 23);
            this.stopButton.TabIndex = 7;
            this.stopButton.UseVisualStyleBackColor = false;
            this.stopButton.Click += new System.EventHandler(this.StopButton_Click);
            // 
            // startButton
            // 
            this.startButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.startButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.startButton.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.Play;
            this.startButton.Location = new System.Drawing.Point(0, 0);
            this.startButton.Name = "HEfqiShuHh";
            this.startButton.Size = new System.Drawing.Size(28, 23);
            this.startButton.TabIndex = 6;
            this.startButton.UseVisualStyleBackColor = false;
            this.startButton.Click += new System.EventHandler(this.StartButton_Click);
            // 
            // PlotConroler
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pauseButton);
            this.Controls.Add(this.commentsButton);
            this.Controls.Add(this.stopButton);
            this.Controls.Add(this.startButton);
            this.Name = "PlotConroler";
            this.Size = new System.Drawing.Size(130, 23);
            this.ResumeLayout(false);

        }

        #endregion

        private DRAVEVIO.DriveStartup.Forms.Button startButton;
        private DRAVEVIO.DriveStartup.Forms.Button stopButton;
        private DRAVEVIO.DriveStartup.Forms.Button commentsButton;
        private DRAVEVIO.DriveStartup.Forms.Button pauseButton;
        private DRAVEVIO.DriveStartup.Forms.ToolTip toolTip;

    }
}
