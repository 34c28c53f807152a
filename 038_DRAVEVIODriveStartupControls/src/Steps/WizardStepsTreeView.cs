/*
 * TreeView subclass adding no behavior beyond its parameterless constructor.
 */
using DRAVEVIO.DriveStartup.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Steps
{
	public class WizardStepsTreeView : TreeView
	{
		public WizardStepsTreeView()
		{
		}
	}
}
