/*
 * After sizing, SetDocking picks a ViewArea, or later steps can be called directly.
 */
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface ISizeConfigured : IDockingConfigured, IHideModeSet, IImageSet, IMenuStrategySet, IEventsSet, IReadyToConfigure
	{
		IDockingConfigured SetDocking(ViewArea dock);
	}
}
