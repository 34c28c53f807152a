/*
 * Shows comparison results in a table inside a tool window. Results arrive through a write-only
 * property or through UpdateGrid, which also resizes the form to fit the table's inner grid.
 */
using DRAVEVIO.DriveStartup.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.ParameterComparer.Controls;

namespace DRAVEVIO.ParameterComparer
{
	public partial class SubComparisonResultsDialog : ScalableForm
	{
		private IContainer components;

		private ComparisonResultsTable comparisonResultsTable;

		internal ComparisonResult[] ComparisonResults
		{
			set
			{
				this.comparisonResultsTable.ComparisonResults = value;
			}
		}

        public SubComparisonResultsDialog()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
		{
			// Owned components are released only on an explicit Dispose, not during finalization.
			if (disposing && this.components != null)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Shows the given sub-results, the dialog sized to them.
		/// </summary>
		internal void UpdateGrid(ComparisonResult[] results)
		{
			// Set before resizing, since sizing reads the table's current grid size.
			ComparisonResults = results;
			NormalizeShakingEffect();
		}

		internal void NormalizeShakingEffect()
		{
			Size size = this.comparisonResultsTable.InnerGridSize;
			int width = size.Width + 32;
			// Height has a floor of 100: an inner grid height of 80 gives 100, while 150 gives
			// 170; width 600 gives 632.
			int height = (this.comparisonResultsTable.InnerGridSize.Height < 100) ? 100 : (this.comparisonResultsTable.InnerGridSize.Height + 20);
			base.Size = new Size(width, height);
		}
	}
}
