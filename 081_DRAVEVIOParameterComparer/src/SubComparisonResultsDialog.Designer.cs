using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DRAVEVIO.ParameterComparer.Controls;

namespace DRAVEVIO.ParameterComparer
{
	partial class SubComparisonResultsDialog
	{
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SubComparisonResultsDialog));
			this.comparisonResultsTable = new ComparisonResultsTable();
			base.SuspendLayout();
			this.comparisonResultsTable.ComparisonResults = null;
			this.comparisonResultsTable.DisplayStatus = false;
			this.comparisonResultsTable.DisplayTitle = false;
			this.comparisonResultsTable.Dock = DockStyle.Fill;
			this.comparisonResultsTable.Location = new Point(0, 0);
			this.comparisonResultsTable.Name = "comparisonResultsTable";
			this.comparisonResultsTable.ReferenceStatus = componentResourceManager.GetString("comparisonResultsTable.ReferenceStatus");
			this.comparisonResultsTable.ReferenceTitle = componentResourceManager.GetString("comparisonResultsTable.ReferenceTitle");
			this.comparisonResultsTable.Size = new Size(697, 355);
			this.comparisonResultsTable.SourceStatus = componentResourceManager.GetString("comparisonResultsTable.SourceStatus");
			this.comparisonResultsTable.SourceTitle = componentResourceManager.GetString("comparisonResultsTable.SourceTitle");
			this.comparisonResultsTable.TabIndex = 0;
			base.ClientSize = new Size(697, 355);
			base.Controls.Add(this.comparisonResultsTable);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			base.Icon = ((Icon)componentResourceManager.GetObject("$this.Icon"));
			base.Name = "SubComparisonResultsDialog";
			base.StartPosition = FormStartPosition.Manual;
			this.Text = "SubComparisonResultsDialog";
			base.TopMost = true;
			base.ResumeLayout(false);
		}
	}
}
