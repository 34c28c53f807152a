/*
 * Builds the Help, application and File menu entries of the shell's menu bar and runs the actions
 * behind them. Those actions open PDF manuals, create a support package, import a license, check
 * for updates, show the About and Settings dialogs, send a problem report and close the shell
 * window. The constructor only stores dependencies and subscribes to the support-package privilege
 * event. Initialize must then be called once to create the commands and register them with
 * menuBar. Handlers use the stored fields or resolve services from unityContainer at call time.
 * SupportPackageCommandEnabled holds the support-package command's enabled state, fed by the
 * resolver event until Dispose detaches the handler.
 */
using Core.Interfaces;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.Threading;
using Core.Lib.UsageAnalytics;
using Core.Lib.Utils;
using Core.Modules.HelpAbout.View;
using Core.Modules.UpdateCheck;
using Core.UserAuthentication;
using Core.Utils;
using Core.Utils.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Unity;
using PdfControlLibrary;
using System;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Core.Modules.HelpAbout.ViewModel
{
	internal class HelpAboutViewModel : IDisposable
	{
		protected ICustomLogger logger;
		protected PdfLaunchManager pdfLaunchManager;
		protected IPdfManual pdfManual;
		private readonly IDispatcherProxy dispatcherProxy;
		private readonly IFileSystem fileSystem;
		private readonly IGlobalInfo globalInfo;
		private readonly ILicenseManager licenseManager;
		private readonly ILicenseProvider licenseProvider;
		private readonly IMenuBar menuBar;
		private readonly IProcessExecutor processExecutor;
		private readonly IShell shell;
		private readonly ISupportPackageCreator supportPackageCreator;
		private readonly IUnityContainer unityContainer;
		private readonly IUsageAnalyticsCollector usageAnalyticsCollector;
		private readonly IUpdateHandler updateHandler;
		private DelegateCommand<object> aboutCommand;
		private DelegateCommand<object> documentationCommand;
		private bool disposedValue;
		private DelegateCommand<object> exitCommand;
		private DelegateCommand<object> helpCommand;
		private DelegateCommand<object> importLicenseCommand;
		private DelegateCommand<object> licensingFaqCommand;
		private DelegateCommand<object> reportProblemCommand;
		private DelegateCommand<object> settingsCommand;
		private SettingsViewModel settingsViewModel;
		private DelegateCommand<object> supportPackageCommand;
		private DelegateCommand<object> updateCheckCommand;
		private ISupportPackageCreationPrivilegeResolver supportPackageCreationPrivilegeResolver;
		/// <summary>
		/// Read by CanExecuteSupportPackageCommand; it defaults to false, so the support-package
		/// entry stays disabled unless the resolver reports that creation is allowed.
		/// </summary>
		private bool supportPackageCommandEnabled;

		/// <summary>
		/// The private setter leaves the constructor and UpdateSupportPackageCreationPrivilege as
		/// the only writers.
		/// </summary>
		public bool SupportPackageCommandEnabled
		{
			get { return supportPackageCommandEnabled; }
			private set { supportPackageCommandEnabled = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HelpAboutViewModel(IMenuBar menuBar, IShell shell, ILicenseManager licenseManager, ILicenseProvider licenseProvider, ICustomLogger logger, IPdfManual pdfManual, PdfLaunchManager pdfLaunchManager, ISupportPackageCreator supportPackageCreator, IUnityContainer unityContainer, ISupportPackageCreationPrivilegeResolver supportPackageCreationPrivilegeResolver, IDispatcherProxy dispatcherProxy, IGlobalInfo globalInfo, IFileSystem fileSystem, IProcessExecutor processExecutor, IUsageAnalyticsCollector usageAnalyticsCollector, IUpdateHandler updateHandler)
		{
			this.dispatcherProxy = dispatcherProxy;
			this.supportPackageCreationPrivilegeResolver = supportPackageCreationPrivilegeResolver;
			// With no resolver there is no subscription and no initial read, so the command stays
			// disabled for the object's whole life.
			if (this.supportPackageCreationPrivilegeResolver != null)
			{
				supportPackageCreationPrivilegeResolver.OnSupportPackageCreationPrivilegeChanged += UpdateSupportPackageCreationPrivilege;
				// Seeds the state from the resolver's current value, so the command is correct
				// before any change event arrives.
				SupportPackageCommandEnabled = supportPackageCreationPrivilegeResolver.IsSupportPackageCreationAllowed;
			}
			this.licenseManager = licenseManager;
			this.licenseProvider = licenseProvider;
			this.logger = logger;
			this.pdfLaunchManager = pdfLaunchManager;
			this.pdfManual = pdfManual;
			this.supportPackageCreator = supportPackageCreator;
			this.shell = shell;
			this.usageAnalyticsCollector = usageAnalyticsCollector;
			this.updateHandler = updateHandler;
			this.unityContainer = unityContainer;
			this.fileSystem = fileSystem;
			this.globalInfo = globalInfo;
			this.processExecutor = processExecutor;
			this.menuBar = menuBar;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// The class has no finalizer, so this public path is the only caller and always passes
			// true.
			Dispose(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize(SettingsViewModel settingsViewModel)
		{
			// One variable is reused for the three keyboard shortcuts: F1, F3 and Alt+F4.
			InputBinding binding;
			documentationCommand = new DelegateCommand<object>(OnDocumentationCommand);
			documentationCommand.IsActive = true;
			binding = new InputBinding(documentationCommand, new KeyGesture(Key.F1, ModifierKeys.None));
			menuBar.Add("$Core.MenuBar.Help", "$Core.MenuBar.Help.Documentation", documentationCommand, binding, MenubarCategory.Help, null, "Resources/images/icons/reference_documentation_library.png");
			helpCommand = new DelegateCommand<object>(OnHelpCommand);
			helpCommand.IsActive = true;
			binding = new InputBinding(helpCommand, new KeyGesture(Key.F3, ModifierKeys.None));
			menuBar.Add("$Core.MenuBar.Help", "$Core.MenuBar.Help.Help", helpCommand, binding, MenubarCategory.Help, null, "Resources/images/icons/help.png");
			// The second delegate ties the menu item's enabled state to the privilege flag kept by
			// the resolver event.
			supportPackageCommand = new DelegateCommand<object>(OnSupportPackageCommand, CanExecuteSupportPackageCommand);
			supportPackageCommand.IsActive = true;
			menuBar.Add("$Core.MenuBar.Help", "$Core.MenuBar.Help.CreateSupportPackage", supportPackageCommand, null, MenubarCategory.Help, null, "Resources/images/icons/create_support_package.png");
			// The license import entry exists only when the application runs in Service mode, so
			// importLicenseCommand stays null in other modes.
			if (FactoryInstanceContainer.ApplicationMode == DriveUserVersion.Service)
			{
				importLicenseCommand = new DelegateCommand<object>(OnImportLicenseCommand);
				importLicenseCommand.IsActive = true;
				menuBar.Add("$Core.MenuBar.Help", "$Core.MenuBar.Help.ImportLicense", importLicenseCommand, null, MenubarCategory.Help, null, "Resources/images/icons/ImportLicense.png");
			}
			updateCheckCommand = new DelegateCommand<object>(OnUpdateCheckCommand);
			updateCheckCommand.IsActive = true;
			menuBar.Add("$Core.MenuBar.Help", "$Core.MenuBar.Help.CheckForUpdates", updateCheckCommand, null, MenubarCategory.Help, null, "Resources/images/icons/check_for_updates.png");
			aboutCommand = new DelegateCommand<object>(OnAboutCommand);
			aboutCommand.IsActive = true;
			// About and Settings form the application-menu group of the Help menu, Settings
			// added last.
			menuBar.Add("$Menu.ApplicationMenu", "$Core.MenuBar.About", aboutCommand, null, MenubarCategory.Help, null, "Resources/images/icons/about.png");
			licensingFaqCommand = new DelegateCommand<object>(OnLicensingFaqCommand);
			licensingFaqCommand.IsActive = true;
			menuBar.Add("$Core.MenuBar.Help", "$Core.MenuBar.Help.LicensingFAQ", licensingFaqCommand, null, MenubarCategory.Help, null, "Resources/images/icons/licensingFaq.png");
			// Report-problem and settings entries are built in helpers; the settings entry is
			// skipped when settingsViewModel is null.
			InitializeReportProblemCommand();
			InitializeSettingsCommand(settingsViewModel);
			exitCommand = new DelegateCommand<object>(OnExitCommand);
			exitCommand.IsActive = true;
			binding = new InputBinding(exitCommand, new KeyGesture(Key.F4, ModifierKeys.Alt));
			// Unlike the other entries, Exit goes into the File category and is bound to Alt+F4.
			menuBar.Add("$Core.MenuBar.Help", "$Core.MenuBar.Exit", exitCommand, binding, MenubarCategory.File, null, "Resources/images/icons/exit.png");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				// Unsubscribing stops the resolver from holding this instance and calling it after
				// disposal. Clearing the field, together with disposedValue, makes a second
				// Dispose a no-op.
				if (disposing && supportPackageCreationPrivilegeResolver != null)
				{
					supportPackageCreationPrivilegeResolver.OnSupportPackageCreationPrivilegeChanged -= UpdateSupportPackageCreationPrivilege;
					supportPackageCreationPrivilegeResolver = null;
				}
				disposedValue = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeReportProblemCommand()
		{
			// Resolved once here and captured by both lambdas, so every execution and every
			// CanExecute query uses the same service instance.
			IEmailService emailService = unityContainer.Resolve<IEmailService>();
			reportProblemCommand = new DelegateCommand<object>(
				obj =>
				{
					// The recipient is set again on each execution, just before sending.
					emailService.SetRecipient("support@company.example");
					emailService.SendEmail();
				},
				obj => emailService.CanSendEmail());
			reportProblemCommand.IsActive = true;
			menuBar.Add("$Core.MenuBar.Help", "$Core.MenuBar.Help.ReportProblem", reportProblemCommand, null, MenubarCategory.Help, null, "Resources/images/icons/support_notify.png");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeSettingsCommand(SettingsViewModel settingsViewModel)
		{
			// A null view model yields no settings entry, only a logged warning.
			if (settingsViewModel != null)
			{
				// The lambda captures the parameter; the settingsViewModel field is assigned only
				// when the command runs.
				settingsCommand = new DelegateCommand<object>(obj => ExecuteSettingsCommand(settingsViewModel));
				settingsCommand.IsActive = true;
				menuBar.Add("$Menu.ApplicationMenu", "$Core.MenuBar.Settings", settingsCommand, null, MenubarCategory.Help, null, "Resources/images/icons/settings.png");
			}
			else
			{
				logger.Warn("Could not build settings command");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private IActiveDriveService GetActiveDriveService()
		{
			// The active-drive service is resolved only when an IServer is registered. Otherwise
			// null is returned, and callers treat that as having no active drive.
			if (unityContainer.IsRegistered<IServer>())
			{
				return unityContainer.Resolve<IActiveDriveService>();
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ExecuteSettingsCommand(SettingsViewModel settingsViewModel)
		{
			// The current cursor is saved and the wait cursor shown during view-model
			// initialization and window resolution. ShowDialog blocks until the modal window
			// closes, then the saved cursor is restored.
			Cursor cursor = Application.Current.MainWindow.Cursor;
			Application.Current.MainWindow.Cursor = Cursors.Wait;
			this.settingsViewModel = settingsViewModel;
			this.settingsViewModel.Initialize();
			SettingsWindow settingsWindow = unityContainer.Resolve<SettingsWindow>();
			settingsWindow.DataContext = this.settingsViewModel;
			this.settingsViewModel.View = settingsWindow;
			settingsWindow.Owner = Helpers.MainWindow;
			settingsWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			settingsWindow.ShowDialog();
			Application.Current.MainWindow.Cursor = cursor;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDocumentationCommand(object obj)
		{
			// Any failure is logged with its stack trace and not rethrown, so a failed open does
			// not escape the command handler.
			try
			{
				string text = "M000052_BA.pdf";
				pdfManual.OpenUserManual(text);
			}
			catch (Exception ex)
			{
				logger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnHelpCommand(object obj)
		{
			IActiveDriveService activeDriveService = GetActiveDriveService();
			IActiveDrive activeDrive = activeDriveService?.ActiveDrive;
			// Without an active drive the command does nothing and shows no message.
			if (activeDrive == null)
			{
				return;
			}
			try
			{
				// The analytics event is published before the identifier check, so it is recorded
				// even when no manual ends up being opened.
				usageAnalyticsCollector.PublishEventData("TriggerHelpCommand", null, null);
				string text = activeDrive.DriveProperties?.ManualIdentifier;
				if (string.IsNullOrEmpty(text))
				{
					return;
				}
				// The manual is opened in the default drive language, with an empty string as the
				// third argument.
				pdfManual.Open(text, InstanceContainer.DriveLanguages.DefaultLanguage, string.Empty);
			}
			catch (Exception ex)
			{
				logger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSupportPackageCommand(object obj)
		{
			IActiveDrive activeDrive = GetActiveDriveService()?.ActiveDrive;
			if (activeDrive == null)
			{
				// Unlike the help command, a missing drive here is reported to the user through a
				// localized error message box.
				MessageBox.Show(InstanceContainer.Localization.GetTranslation("$Core.SupportPackage.NoActiveDrive"), InstanceContainer.Localization.GetTranslation("$Core.SupportPackage.NoActiveDrive.Title"), MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}
			try
			{
				// Creation is skipped when the drive reports that long operations are prevented.
				if (!activeDrive.LongOperationPrevented())
				{
					supportPackageCreator.Create();
				}
			}
			catch (Exception ex)
			{
				// Only the exception message is logged here, without the stack trace the other
				// handlers include.
				logger.Error(ex.Message);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSupportPackageCreationPrivilege(object sender, SupportPackageCreationPrivilegeChangedEventArgs args)
		{
			// The flag is set before dispatching, so the CanExecute query triggered on the
			// dispatcher already sees the new value.
			SupportPackageCommandEnabled = args.IsAllowed;
			dispatcherProxy.Invoke(delegate
			{
				// Subscription happens in the constructor, so an event can arrive before
				// Initialize has created the command; the local copy and null check cover that
				// case.
				DelegateCommand<object> delegateCommand = supportPackageCommand;
				if (delegateCommand != null)
				{
					delegateCommand.RaiseCanExecuteChanged();
				}
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CanExecuteSupportPackageCommand(object obj)
		{
			return SupportPackageCommandEnabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnUpdateCheckCommand(object obj)
		{
			// The update check is started without awaiting it, so the handler returns at once.
			UpdateCheckAsync();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task UpdateCheckAsync()
		{
			await updateHandler.UpdateWithoutRemindOptionAsync();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAboutCommand(object obj)
		{
			// A new About window is created on every execution and shown modally, centered on the
			// main window.
			AboutWindow aboutWindow = new AboutWindow(InstanceContainer.Localization, licenseProvider, globalInfo);
			aboutWindow.Owner = Helpers.MainWindow;
			aboutWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			aboutWindow.ShowDialog();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnImportLicenseCommand(object obj)
		{
			// The import work is left entirely to the license manager.
			licenseManager.ImportLicenceFile();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLicensingFaqCommand(object obj)
		{
			OpenLicensingFaqInWebBrowser();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool OpenLicensingFaqInWebBrowser()
		{
			// The result is true only if opening the file did not throw. OnLicensingFaqCommand
			// ignores it.
			bool result = false;
			try
			{
				// Opens a PDF from the application directory through pdfManual.
				pdfManual.OpenAppDirPdfFile("M000007_BA.pdf");
				result = true;
			}
			catch (Exception ex)
			{
				logger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnExitCommand(object obj)
		{
			// Closes the shell's window, the same action the Alt+F4 binding triggers.
			shell.CloseWindow();
		}
	}
}
