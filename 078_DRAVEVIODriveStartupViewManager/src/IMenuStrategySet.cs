/*
 * After menu placement, ShowIf adds a display condition; IConditionSet.And can extend it.
 */
using System;

namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface IMenuStrategySet : IEventsSet, IReadyToConfigure
	{
		IConditionSet ShowIf(Func<bool> condition);
	}
}
