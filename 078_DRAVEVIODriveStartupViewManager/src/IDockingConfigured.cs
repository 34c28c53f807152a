/*
 * After docking, choose the hide behaviour, or skip to any later builder step.
 */
namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface IDockingConfigured : IHideModeSet, IImageSet, IMenuStrategySet, IEventsSet, IReadyToConfigure
	{
		IHideModeSet SetAutoHide(bool hide);

		IHideModeSet SetCannotHide();
	}
}
