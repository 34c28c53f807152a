/*
 * Produces a sequence of controls; AddViewFactory registers implementations of it by type.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface IViewFactory
	{
		IEnumerable<Control> Create();
	}
}
