/*
 * Last optional builder step: attach Events, after which only Configure remains.
 */
namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface IEventsSet : IReadyToConfigure
	{
		IReadyToConfigure AddEvents(Events events);
	}
}
