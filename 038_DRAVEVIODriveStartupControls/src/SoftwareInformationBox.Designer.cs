using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using Core.Lib.Extensions;
namespace DRAVEVIO.DriveStartup.Controls
{
    public class SoftwareInformationBox : System.Windows.Forms.UserControl, IComponentTextInitialization
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DRAVEVIO.DriveStartup.Forms.Label _lblControlBoardVersion;
        private DRAVEVIO.DriveStartup.Forms.GroupBox _grbPPSoftware;
        private DRAVEVIO.DriveStartup.Forms.Label _lblPPSoftware;
        private DRAVEVIO.DriveStartup.Forms.Label _lblPPVersion;
        private DRAVEVIO.DriveStartup.Forms.Label _lblChannelCount;
        private DRAVEVIO.DriveStartup.Forms.Label _lblSoftwareVersions;
        private DRAVEVIO.DriveStartup.Forms.Label _lblControlBoards;

        public SoftwareInformationBox()
        {
            InitializeComponent();
            InitializeComponentText();
        }

        public virtual void InitializeComponentText()
        {
            if (IsDisposed)
            {
                return;
            }
            _grbPPSoftware.Text = Translator.Translate(Resource.StrInformationPulsewidthModulatorSoftware);
            _lblControlBoards.Text = Translator.Translate(Resource.StrControlBoards);
            _lblPPSoftware.Text = Translator.Translate(Resource.StrPulsewidthModulatorVersion);
            _lblSoftwareVersions.Text = Translator.Translate(Resource.StrSoftwareVersions);
        }

        public virtual IEnumerable<IChannelInfo> Channels
        {
            set
            {
	            int totalChannels = value.Count();
                _lblChannelCount.Text = totalChannels.ToString();
                _lblControlBoardVersion.Text = (value.Select(ch => ch.SoftwareVersion).Concat(Environment.NewLine));
                _lblPPVersion.Text = (value.Select(ch => SoftwarePackageVersion(ch)).Concat(Environment.NewLine));
            }
        }

        private string SoftwarePackageVersion(IChannelInfo ch)
        {
            if (ch.IsEmpty())
            {
                return Translator.Translate(Resource.StrNoVersions);
            }
            if (ch.DriveType.IsNullOrEmpty())
            {
                return Translator.Translate(Resource.StrNoConnection);
            }
            return ch.DriveType + Translator.Translate(Resource.StrRevision) + ch.BoardType;
        }

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this._grbPPSoftware = new DRAVEVIO.DriveStartup.Forms.GroupBox();
            this._lblPPVersion = new DRAVEVIO.DriveStartup.Forms.Label();
            this._lblControlBoardVersion = new DRAVEVIO.DriveStartup.Forms.Label();
            this._lblPPSoftware = new DRAVEVIO.DriveStartup.Forms.Label();
            this._lblSoftwareVersions = new DRAVEVIO.DriveStartup.Forms.Label();
            this._lblChannelCount = new DRAVEVIO.DriveStartup.Forms.Label();
            this._lblControlBoards = new DRAVEVIO.DriveStartup.Forms.Label();
            this._grbPPSoftware.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grbPPSoftware
            // 
            this._grbPPSoftware.Controls.Add(this._lblPPVersion);
            this._grbPPSoftware.Controls.Add(this._lblControlBoardVersion);
            this._grbPPSoftware.Controls.Add(this._lblPPSoftware);
            this._grbPPSoftware.Controls.Add(this._lblSoftwareVersions);
            this._grbPPSoftware.Controls.Add(this._lblChannelCount);
            this._grbPPSoftware.Controls.Add(this._lblControlBoards);
            this._grbPPSoftware.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grbPPSoftware.Location = new System.Drawing.Point(0, 0);
            this._grbPPSoftware.Name = "_grbPPSoftware";
            this._grbPPSoftware.Size = new System.Drawing.Size(390, 127);
            this._grbPPSoftware.TabIndex = 1;
            this._grbPPSoftware.TabStop = false;
            this._grbPPSoftware.Text = "StrInformationPulsewidthModulatorSoftware";
            // 
            // _lblPPVersion
            // 
            this._lblPPVersion.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
            | System.Windows.Forms.AnchorStyles.Right;
            this._lblPPVersion.AutoEllipsis = true;
            this._lblPPVersion.Location = new System.Drawing.Point(173, 58);
            this._lblPPVersion.Name = "_lblPPVersion";
            this._lblPPVersion.Size = new System.Drawing.Size(211, 27);
            this._lblPPVersion.TabIndex = 5;
            this._lblPPVersion.Text = "-";
            // 
            // _lblControlBoardVersion
            // 
            this._lblControlBoardVersion.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._lblControlBoardVersion.AutoEllipsis = true;
            this._lblControlBoardVersion.Location = new System.Drawing.Point(173, 88);
            this._lblControlBoardVersion.Name = "_lblControlBoardVersion";
            this._lblControlBoardVersion.Size = new System.Drawing.Size(211, 27);
            this._lblControlBoardVersion.TabIndex = 4;
            this._lblControlBoardVersion.Text = "-";
            // 
            // _lblPPSoftware
            // 
            this._lblPPSoftware.AutoSize = true;
            this._lblPPSoftware.Location = new System.Drawing.Point(17, 58);
            this._lblPPSoftware.Name = "_lblPPSoftware";
            this._lblPPSoftware.Size = new System.Drawing.Size(62, 13);
            this._lblPPSoftware.TabIndex = 3;
            this._lblPPSoftware.Text = "StrControlBoardVersion";
            // 
            // _lblSoftwareVersions
            // 
            this._lblSoftwareVersions.AutoSize = true;
            this._lblSoftwareVersions.Location = new System.Drawing.Point(17, 88);
            this._lblSoftwareVersions.Name = "_lblSoftwareVersions";
            this._lblSoftwareVersions.Size = new System.Drawing.Size(94, 13);
            this._lblSoftwareVersions.TabIndex = 2;
            this._lblSoftwareVersions.Text = "StrSoftwareVersions";
            // 
            // _lblChannelCount
            // 
            this._lblChannelCount.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
            | System.Windows.Forms.AnchorStyles.Right;
            this._lblChannelCount.AutoEllipsis = true;
            this._lblChannelCount.Location = new System.Drawing.Point(173, 28);
            this._lblChannelCount.Name = "_lblChannelCount";
            this._lblChannelCount.Size = new System.Drawing.Size(211, 27);
            this._lblChannelCount.TabIndex = 1;
            this._lblChannelCount.Text = "-";
            // 
            // _lblControlBoards
            // 
            this._lblControlBoards.AutoSize = true;
            this._lblControlBoards.Location = new System.Drawing.Point(17, 28);
            this._lblControlBoards.Name = "_lblControlBoards";
            this._lblControlBoards.Size = new System.Drawing.Size(148, 13);
            this._lblControlBoards.TabIndex = 0;
            this._lblControlBoards.Text = "StrControlBoards";
            // 
            // SoftwareInformationBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grbPPSoftware);
            this.Name = "SoftwareInformationBox";
            this.Size = new System.Drawing.Size(390, 127);
            this._grbPPSoftware.ResumeLayout(false);
            this._grbPPSoftware.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
