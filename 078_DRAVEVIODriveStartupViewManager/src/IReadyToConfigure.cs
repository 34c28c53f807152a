/*
 * Ends a builder chain; every step interface inherits it, so Configure can follow any step.
 */
namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface IReadyToConfigure
	{
		void Configure();
	}
}
