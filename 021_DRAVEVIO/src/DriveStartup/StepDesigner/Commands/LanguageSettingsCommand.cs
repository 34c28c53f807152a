/*
 * Opens a modal language settings dialog owned by the Shell window. The command keeps the drive
 * and configuration-package language services, their default-language-changed events and the event
 * aggregator from construction, and passes them unchanged into a new dialog on each Execute.
 */
namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
	using System;
	using System.Windows.Forms;
	using DRAVEVIO.DriveStartup.Commands;
	using DRAVEVIO.DriveStartup.Utils;
	using DRAVEVIO.DriveStartup.Controls.Views;
	using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
	using DRAVEVIO.DriveStartup.Services.Api;
	using DRAVEVIO.DriveStartup.WizardEngine;
	using Microsoft.Practices.Prism.PubSubEvents;

	/// <summary>
	/// The language settings command.
	/// </summary>
	public class LanguageSettingsCommand : Command
	{
		public LanguageSettingsCommand(Lazy<IUIService> userInterfaceService, ConfigpkgDefaultLanguageChangedEvent configpkgDefaultLanguageChangedEvent, IConfigpkgLanguageService configpkgLanguageService,
			DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent, IDriveLanguageService driveLanguageService, IEventAggregator eventAggregator, IDSLoggerManager loggerManager)
			: base(StepDesignerCommands.LanguageSettings, loggerManager)
		{
			this.userInterfaceService = userInterfaceService;
			this.configpkgDefaultLanguageChangedEvent = configpkgDefaultLanguageChangedEvent;
			this.configpkgLanguageService = configpkgLanguageService;
			this.driveDefaultLanguageChangedEvent = driveDefaultLanguageChangedEvent;
			this.driveLanguageService = driveLanguageService;
			this.eventAggregator = eventAggregator;
		}

		#region Fields
		/// <summary>
		/// Lazy, so the UI service is resolved only when Execute first reads Value, and that same
		/// instance is reused on later runs.
		/// </summary>
		private readonly Lazy<IUIService> userInterfaceService;

		private readonly ConfigpkgDefaultLanguageChangedEvent configpkgDefaultLanguageChangedEvent;
		private readonly IConfigpkgLanguageService configpkgLanguageService;

		private readonly DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent;
		private readonly IDriveLanguageService driveLanguageService;

		private readonly IEventAggregator eventAggregator;
		#endregion

		#region Implementation of ICommand
		/// <summary>Runs Dialog to store language settings.</summary>
		/// <param name="parameter">Not used.</param>
		public override void Execute(object parameter)
		{
			// A new dialog is built on each run, and the using block disposes it after it closes,
			// because a form shown with ShowDialog is not disposed automatically.
			using (var vLanguageSettingsDialog = new LanguageSettingsDialog(this.eventAggregator, this.driveDefaultLanguageChangedEvent,
				this.driveLanguageService, this.configpkgDefaultLanguageChangedEvent, this.configpkgLanguageService, this.userInterfaceService.Value))
			{
				// Blocks until the user closes the dialog. Shell should be set before Execute so
				// that the dialog is owned by the application window.
				vLanguageSettingsDialog.ShowDialog(this.Shell);
			}
		}
		#endregion

		#region Implementation of IShell
		/// <summary>
		/// Gets or sets the Owner (application window).
		/// </summary>
		public IWin32Window Shell { get; set; }
		#endregion
	}
}
