/*
 * Builder step after ShowIf; And chains more conditions before events or Configure.
 */
using System;

namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface IConditionSet : IEventsSet, IReadyToConfigure
	{
		IConditionSet And(Func<bool> condition);
	}
}
