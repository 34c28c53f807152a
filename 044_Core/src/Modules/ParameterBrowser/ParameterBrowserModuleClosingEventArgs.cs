/*
 * Event arguments whose CanClose flag is set in the constructor and stays writable, so subscribers
 * can change it.
 */
using System;

namespace Core.Modules.ParameterBrowser
{
	public class ParameterBrowserModuleClosingEventArgs : EventArgs
	{
		public ParameterBrowserModuleClosingEventArgs(bool canClose)
		{
			CanClose = canClose;
		}

		public bool CanClose { get; set; }
	}
}
