/*
 * Opens windows by window type and view model type, lets callers configure the view model and
 * owner first, and closes windows with an optional dialog result.
 */
using Core.Lib.Interface;
using System;
using System.Windows;

namespace Core.UserControls.WindowServices
{
	public interface IWindowService
	{
        event EventHandler Closed;

		void Close(IDisplayable window, bool? result);
		void Close(IDisplayable window);
		void Show<TWindow, TViewModel>(Action<TViewModel> viewModelConfigurator = null, Window owner = null)
			where TWindow : IDisplayable;

		bool? ShowDialog<TWindow, TViewModel>(Action<TViewModel> viewModelConfigurator = null, Window owner = null)
			where TWindow : IDisplayable;
	}
}
