/*
 * After the hide mode, set an image, or skip to menu, events or Configure.
 */
using System.Drawing;

namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface IHideModeSet : IImageSet, IMenuStrategySet, IEventsSet, IReadyToConfigure
	{
		IImageSet SetImage(Bitmap bmp);
	}
}
