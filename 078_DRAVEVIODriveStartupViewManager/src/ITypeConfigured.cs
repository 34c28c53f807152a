/*
 * First step returned by the AddView methods; the order is size, docking, hide mode, image, menu,
 * conditions, events, then Configure.
 */
using System.Drawing;

namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface ITypeConfigured : ISizeConfigured, IDockingConfigured, IHideModeSet, IImageSet, IMenuStrategySet, IEventsSet, IReadyToConfigure
	{
		ISizeConfigured SetHeight(int height);

		ISizeConfigured SetWidth(int width);

		ISizeConfigured SetSize(Size size);
	}
}
