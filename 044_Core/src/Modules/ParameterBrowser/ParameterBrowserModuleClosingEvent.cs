/*
 * Prism pub-sub event that carries the arguments published when the parameter browser module
 * closes.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.ParameterBrowser
{
	public class ParameterBrowserModuleClosingEvent : PubSubEvent<ParameterBrowserModuleClosingEventArgs>
	{
	}
}
