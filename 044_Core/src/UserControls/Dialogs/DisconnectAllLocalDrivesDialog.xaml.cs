/*
 * Confirmation dialog for disconnecting local drives: the constructor loads the localized button,
 * title and message texts, the caller fills LocalDrives before showing it, and
 * GetDisconnectableDrives hands that same list back unfiltered.
 */
using Core.Lib.Interface;
using Core.Utils;
using System.Collections.Generic;
using System.Windows;

namespace Core.UserControls.Dialogs
{
	public partial class DisconnectAllLocalDrivesDialog : ModalDialogControl
	{
		private Lib.Localization.LocalizationProvider loc;

		public DisconnectAllLocalDrivesDialog()
		{
			InitializeComponent();
			// Initialize must run after InitializeComponent, because it looks up the "Loc"
			// resource and writes to TextMessage, both of which come from the XAML.
			Initialize();
		}

		public List<IUiDrive> LocalDrives { get; set; }

		public List<IUiDrive> GetDisconnectableDrives() => LocalDrives;

		public bool ShowDialog() => CreateCustomWindow(null, true, true);

		private void Initialize()
		{
			// ---- Setup translations ----
			loc = (Lib.Localization.LocalizationProvider)FindResource("Loc");
			loc.Initialize(InstanceContainer.EventAggregator, this);

			DialogOkButtonText = (string)loc.GetTranslation("#OK");
			DialogCancelButtonText = (string)loc.GetTranslation("#Cancel");
			DialogTitle = (string)loc.GetTranslation("#Dialog.DisconnectAllLocalDrives.Title");
			TextMessage.Text = (string)loc.GetTranslation("#Dialog.DisconnectAllLocalDrives.Message");

			// ---- Link ucDialogFrame ----
			DataContext = this;
		}
	}
}
