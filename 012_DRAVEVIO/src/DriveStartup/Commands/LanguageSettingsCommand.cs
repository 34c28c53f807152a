using log4net;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.Controls.Views;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine;
using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Commands
{
  /// <summary>
  /// Command responsible for showing the language settings dialog
  /// </summary>
  public class LanguageSettingsCommand : Command
  {
      public LanguageSettingsCommand(Lazy<IUIService> uiService, IApplicationLanguageService applicationLanguageService,
          ConfigpkgDefaultLanguageChangedEvent configpkgDefaultLanguageChangedEvent, IConfigpkgLanguageService configpkgLanguageService,
          DriveDefaultLanguageChangedEvent defaultLanguageChangedEvent, IDriveLanguageService driveLanguageService, IEventAggregator eventAggregator,
          DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
          : base(DriveStartupCommands.LanguageSettings, loggerManager)
      {
          this.uiService = uiService;
          this.applicationLanguageService = applicationLanguageService;
          this.configpkgDefaultLanguageChangedEvent = configpkgDefaultLanguageChangedEvent;
          this.configpkgLanguageService = configpkgLanguageService;
          this.defaultLanguageChangedEvent = defaultLanguageChangedEvent;
          this.driveLanguageService = driveLanguageService;
          this.eventAggregator = eventAggregator;
      }

    /// <summary>
    /// The UI service
    /// </summary>
    private readonly Lazy<IUIService> uiService;

    /// <summary>
    /// The application language service
    /// </summary>
    private readonly IApplicationLanguageService applicationLanguageService;

    /// <summary>
    /// The configuration package default language changed event
    /// </summary>
    private readonly ConfigpkgDefaultLanguageChangedEvent configpkgDefaultLanguageChangedEvent;

    /// <summary>
    /// The configuration package language service
    /// </summary>
    private readonly IConfigpkgLanguageService configpkgLanguageService;

    /// <summary>
    /// The drive default language changed event
    /// </summary>
    private readonly DriveDefaultLanguageChangedEvent defaultLanguageChangedEvent;

    /// <summary>
    /// The drive language service
    /// </summary>
    private readonly IDriveLanguageService driveLanguageService;

    /// <summary>
    /// The event aggregator
    /// </summary>
    private readonly IEventAggregator eventAggregator;

    /// <summary>
    /// Gets or sets the UI shell.
    /// </summary>
    /// <value>
    /// The UI shell.
    /// </value>
    public IWin32Window Shell { get; set; }

    /// <summary>
    /// Executes the specified parameter.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    public override void Execute(object parameter)
    {
      // The dialog receives every language service and both default-language-changed events, so
      // the drive, configuration package and application languages can all be changed from this
      // one dialog; the UI service is resolved only here, on first use.
      using (LanguageSettingsDialog languageSettingsDialog = new LanguageSettingsDialog(this.eventAggregator, this.defaultLanguageChangedEvent, this.driveLanguageService,
                                                                                         this.configpkgDefaultLanguageChangedEvent,this.configpkgLanguageService,this.applicationLanguageService,this.uiService.Value))
      {
        // ShowDialog blocks until the user closes the dialog, and Shell becomes its owner; the
        // using block disposes the form afterwards, since a modal form is hidden rather than
        // disposed on close.
        languageSettingsDialog.ShowDialog(this.Shell);
      }
    }
  }
}
