/*
 * After the image step, place the view under a parent menu item, or skip to conditions, events or
 * Configure.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface IImageSet : IMenuStrategySet, IEventsSet, IReadyToConfigure
	{
		/// <summary>
		/// The overloads differ only in adding a shortcut key and a separator option.
		/// </summary>
		IMenuStrategySet ShowInMenu(ToolStripMenuItem parent);

		IMenuStrategySet ShowInMenu(ToolStripMenuItem parent, Keys shortcut);

		IMenuStrategySet ShowInMenu(ToolStripMenuItem parent, Keys shortcut, bool? putSeparatorAboveMenuItem);
	}
}
