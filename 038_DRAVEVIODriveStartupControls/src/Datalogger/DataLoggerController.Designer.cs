namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    partial class DataLoggerController
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._buttonConfigure = new DRAVEVIO.DriveStartup.Forms.Button();
            this._buttonClear = new DRAVEVIO.DriveStartup.Forms.Button();
            this._buttonUpload = new DRAVEVIO.DriveStartup.Forms.Button();
            this._buttonTrigger = new DRAVEVIO.DriveStartup.Forms.Button();
            this._buttonComments = new DRAVEVIO.DriveStartup.Forms.Button();
            this._buttonStop = new DRAVEVIO.DriveStartup.Forms.Button();
            this._buttonStart = new DRAVEVIO.DriveStartup.Forms.Button();
            this._toolTip = new DRAVEVIO.DriveStartup.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _buttonConfigure
            // 
            this._buttonConfigure.BackColor = System.Drawing.Color.WhiteSmoke;
            this._buttonConfigure.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._buttonConfigure.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.settings;
            this._buttonConfigure.Location = new System.Drawing.Point(0, 0);
            this._buttonConfigure.Name = "_buttonConfigure";
            this._buttonConfigure.Size = new System.Drawing.Size(28, 23);
            this._buttonConfigure.TabIndex = 0;
            this._toolTip.SetToolTip(this._buttonConfigure, "Configure");
            this._buttonConfigure.UseVisualStyleBackColor = false;
            this._buttonConfigure.Click += new System.EventHandler(this._buttonConfigure_Click);
            // 
            // _buttonClear
            // 
            this._buttonClear.BackColor = System.Drawing.Color.WhiteSmoke;
            this._buttonClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._buttonClear.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.clear;
            this._buttonClear.Location = new System.Drawing.Point(150, 0);
            this._buttonClear.Name = "_buttonClear";
            this._buttonClear.Size = new System.Drawing.Size(28, 23);
            this._buttonClear.TabIndex = 5;
            this._toolTip.SetToolTip(this._buttonClear, "Clear");
            this._buttonClear.UseVisualStyleBackColor = false;
            this._buttonClear.Click += new System.EventHandler(this._buttonClear_Click);
            // 
            // _buttonUpload
            // 
            this._buttonUpload.BackColor = System.Drawing.Color.WhiteSmoke;
            this._buttonUpload.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._buttonUpload.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.Update;
            this._buttonUpload.Location = new System.Drawing.Point(30, 0);
            this._buttonUpload.Name = "_buttonUpload";
            this._buttonUpload.Size = new System.Drawing.Size(28, 23);
            this._buttonUpload.TabIndex = 1;
            this._toolTip.SetToolTip(this._buttonUpload, "Upload");
            this._buttonUpload.UseVisualStyleBackColor = false;
            this._buttonUpload.Click += new System.EventHandler(this._buttonUpload_Click);
            // 
            // _buttonTrigger
            // 
            this._buttonTrigger.BackColor = System.Drawing.Color.WhiteSmoke;
            this._buttonTrigger.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._buttonTrigger.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.execute;
            this._buttonTrigger.Location = new System.Drawing.Point(120, 0);
            this._buttonTrigger.Name = "_buttonTrigger";
            this._buttonTrigger.Size = new System.Drawing.Size(28, 23);
            this._buttonTrigger.TabIndex = 4;
            this._toolTip.SetToolTip(this._buttonTrigger, "Trigger");
            this._buttonTrigger.UseVisualStyleBackColor = false;
            this._buttonTrigger.Click += new System.EventHandler(this._buttonTrigger_Click);
            // 
            // _buttonComments
            // 
            this._buttonComments.BackColor = System.Drawing.Color.WhiteSmoke;
            this._buttonComments.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._buttonComments.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.Comments;
            this._buttonComments.Location = new System.Drawing.Point(180, 0);
            this._buttonComments.Name = "_buttonComments";
            this._buttonComments.Size = new System.Drawing.Size(28, 23);
            this._buttonComments.TabIndex = 6;
            this._toolTip.SetToolTip(this._buttonComments, "Comments");
            this._buttonComments.UseVisualStyleBackColor = false;
            this._buttonComments.Click += new System.EventHandler(this._buttonComments_Click);
            // 
            // _buttonStop
            // 
            this._buttonStop.BackColor = System.Drawing.Color.WhiteSmoke;
            this._buttonStop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._buttonStop.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.Stop;
            this._buttonStop.Location = new System.Drawing.Point(90, 0);
            this._buttonStop.Name = "_buttonStop";
            this._buttonStop.Size = new System.Drawing.Size(28, 23);
            this._buttonStop.TabIndex = 3;
            this._toolTip.SetToolTip(this._buttonStop, "Stop");
            this._buttonStop.UseVisualStyleBackColor = false;
            this._buttonStop.Click += new System.EventHandler(this._buttonStop_Click);
            // 
            // _buttonStart
            // 
            this._buttonStart.BackColor = System.Drawing.Color.WhiteSmoke;
            this._buttonStart.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._buttonStart.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.Play;
            this._buttonStart.Location = new System.Drawing.Point(60, 0);
            this._buttonStart.Name = "_buttonStart";
            this._buttonStart.Size = new System.Drawing.Size(28, 23);
            this._buttonStart.TabIndex = 2;
            this._toolTip.SetToolTip(this._buttonStart, "Start");
            this._buttonStart.UseVisualStyleBackColor = false;
            this._buttonStart.Click += new System.EventHandler(this._buttonStart_Click);
            // 
            // _toolTip
            // 
            this._toolTip.ShowAlways = true;
            // 
            // DataLoggerController
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._buttonConfigure);
            this.Controls.Add(this._buttonClear);
            this.Controls.Add(this._buttonUpload);
            this.Controls.Add(this._buttonTrigger);
            this.Controls.Add(this._buttonComments);
            this.Controls.Add(this._buttonStop);
            this.Controls.Add(this._buttonStart);
            this.Name = "DataLoggerController";
            this.Size = new System.Drawing.Size(210, 23);
            this.MouseLeave += new System.EventHandler(this.dataLoggerController_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.dataLoggerController_MouseMove);
            this.ResumeLayout(false);
        }

        #endregion

        private DRAVEVIO.DriveStartup.Forms.ToolTip _toolTip;
        private DRAVEVIO.DriveStartup.Forms.Button _buttonTrigger;
        private DRAVEVIO.DriveStartup.Forms.Button _buttonComments;
        private DRAVEVIO.DriveStartup.Forms.Button _buttonStop;
        private DRAVEVIO.DriveStartup.Forms.Button _buttonStart;
        private DRAVEVIO.DriveStartup.Forms.Button _buttonUpload;
        private DRAVEVIO.DriveStartup.Forms.Button _buttonClear;
        private DRAVEVIO.DriveStartup.Forms.Button _buttonConfigure;
    }
}
