/*
 * Supplies the DockingManager that views dock into, and signals closing through Closed.
 */
using Crownwood.DotNetMagic.Docking;
using System;

namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface IDockingManagerHost
	{
		DockingManager DockingManager { get; }

		event EventHandler Closed;
	}
}
