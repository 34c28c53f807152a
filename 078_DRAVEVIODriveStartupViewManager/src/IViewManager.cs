/*
 * Registers views by control, factory or ScalableForm type; each registration starts an
 * ITypeConfigured builder chain. Views are then shown, hidden, found and closed by name or type.
 * Change and drive-refresh notifications are relayed, and SuspendEvents returns a token, with
 * ResumeEvents as the counterpart.
 */
using DRAVEVIO.DriveStartup.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.ViewManager
{
	public interface IViewManager : IDisposable
	{
		IEnumerable<Control> Views { get; }

		ITypeConfigured AddView<T>() where T : Control;

		ITypeConfigured AddViewFactory<T>() where T : IViewFactory;

		ITypeConfigured AddViewForm<T>() where T : ScalableForm;

		void CloseAllViews();

		Control GetControlByViewName(string viewName);

		void HideView(string viewName);

		void OnChange();

		void OnRefreshAllDrivesFinished(EventArgs args);

		void RefreshTexts();

		void ResumeEvents();

		void ShowView<T>();

		void ShowView(string viewName);

		EventsSuspendedToken SuspendEvents();
	}
}
