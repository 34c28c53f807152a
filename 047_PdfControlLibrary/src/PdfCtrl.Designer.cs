using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PdfControlLibrary
{
	public partial class PdfCtrl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;
	
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		private global::AxAcroPDFLib.AxAcroPDF axAcroPDF1;

		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(PdfCtrl));
			this.axAcroPDF1 = new global::AxAcroPDFLib.AxAcroPDF();
			((global::System.ComponentModel.ISupportInitialize)(this.axAcroPDF1)).BeginInit();
			this.SuspendLayout();
			// 
			// axAcroPDF1
			// 
			this.axAcroPDF1.Anchor = (global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
				| (global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right);
			this.axAcroPDF1.Enabled = true;
			this.axAcroPDF1.Location = new global::System.Drawing.Point(3, 3);
			this.axAcroPDF1.Name = "axAcroPDF1";
			this.axAcroPDF1.OcxState = ((global::System.Windows.Forms.AxHost.State)(resources.GetObject("axAcroPDF1.OcxState")));
			this.axAcroPDF1.Size = new global::System.Drawing.Size(294, 294);
			this.axAcroPDF1.TabIndex = 0;
			// 
			// PdfCtrl
			// 
			this.Controls.Add(this.axAcroPDF1);
			this.Name = "PdfCtrl";
			this.Size = new global::System.Drawing.Size(300, 300);
			((global::System.ComponentModel.ISupportInitialize)(this.axAcroPDF1)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
