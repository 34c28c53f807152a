/*
 * Lazily builds ten plot dialogs, each resolved from the wizard context, numbered 1 to 10, given
 * the same versioned settings path and titled with the plot caption plus its number.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.Configuration.Settings.Storage;
using DRAVEVIO.DriveStartup.Controls.Views;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Configuration.ViewManager
{
	internal class PlotDialogFactory : IViewFactory
	{
		private readonly IWizardContext _context;
		private readonly IVersionedProductAppDataSettingsStorageProvider _versionedDsAppDataSettingsStorageProvider;

		public PlotDialogFactory(IWizardContext context, IVersionedProductAppDataSettingsStorageProvider versionedDsAppDataSettingsStorageProvider)
		{
			_context = context;
			_versionedDsAppDataSettingsStorageProvider = versionedDsAppDataSettingsStorageProvider;
		}

		/// <summary>
		/// As an iterator, this runs nothing until enumerated, and each new enumeration reads the
		/// settings path and resolves the dialogs again.
		/// </summary>
		public IEnumerable<Control> Create()
		{
			const int numberOfPlots = 10;
			var settingsStoragePath = _versionedDsAppDataSettingsStorageProvider.GetVersionedAppDataSettingsStoragePath();
			for (int i = 1; i <= numberOfPlots; i++)
			{
				var plotDialog = _context.Resolve<PlotDialog>();
				// For plot 3 the title is the caption resource followed by " 3".
				plotDialog.Initialize(i, settingsStoragePath, $"{Properties.Resources.DCT_PlotDialog_TitleCurves} {i}");
				yield return plotDialog;
			}
		}
	}
}
