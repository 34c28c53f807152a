/*
 * View that adds a settable CanClose delegate returning bool.
 */
using System;

namespace Core.Lib.Interface
{
	public interface IViewWithClosing : IView
	{
		Func<bool> CanClose { get; set; }
	}
}
