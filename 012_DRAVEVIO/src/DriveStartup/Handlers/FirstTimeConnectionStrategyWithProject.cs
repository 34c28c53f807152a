/*
 * Reacts to a drive connecting while a project is open. It checks the drive's channels against the
 * open project's packages and against the stored configurations. On a mismatch it shows an error
 * dialog whose choices either unload the project or close the connection. A connection mismatch is
 * handled before any configuration result, and a configuration result of WrongSw is shown as a
 * board version mismatch. The two update methods pick the next strategy: a connection moves on to
 * the second-time-with-project strategy, and losing the project moves to the without-project
 * strategy.
 */
using System.Linq;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows.Forms;
using System.IO;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Handlers
{
    public class FirstTimeConnectionStrategyWithProject : ConnectionAndProjectHandlingStrategyBase
    {
        /// <summary>
        /// Only the project management service goes to the base class, which exposes it as
        /// m_projectManagementService for the package lookup and the unload actions below; every
        /// other dependency is stored here.
        /// </summary>
        public FirstTimeConnectionStrategyWithProject(IProjectManagementService projectManagementService,
            IAbstractConnectionValidatorFactory connectionValidatorFactory, IApplicationConfigurationProvider applicationConfigurationProvider,
            IConfigurationManager configurationManager, IConfigurationValidator configurationValidator, IWizardContext wizardContext,
            IDriveConnectivityService driveConnectivityService, IDriveConnector driveConnector, IDriveStartupModeProvider driveStartupModeProvider,
            IEventAggregator eventAggregator, GoOnlineShowResultDialogFlag goOnlineShowResultDialogFlag,
            IIncompatibleSwVersionsDialog incompatibleSwVersionsDialog, IDSLoggerManager logger, IUIService uiService)
            : base(projectManagementService)
        {
            m_connectionValidatorFactory = connectionValidatorFactory;
            m_applicationConfigurationProvider = applicationConfigurationProvider;
            m_configurationManager = configurationManager;
            m_configurationValidator = configurationValidator;
            m_wizardContext = wizardContext;
            m_driveConnectivityService = driveConnectivityService;
            m_driveConnector = driveConnector;
            m_driveStartupModeProvider = driveStartupModeProvider;
            m_eventAggregator = eventAggregator;
            m_goOnlineShowResultDialogFlag = goOnlineShowResultDialogFlag;
            m_incompatibleSwVersionsDialog = incompatibleSwVersionsDialog;
            m_logger = logger;
            m_uiService = uiService;
        }

        protected DeviceConnectedEvent m_deviceConnectedEvent;
        protected DeviceDisconnectedEvent m_deviceDisconnectedEvent;
        private readonly IAbstractConnectionValidatorFactory m_connectionValidatorFactory;
        private readonly IApplicationConfigurationProvider m_applicationConfigurationProvider;
        private readonly IConfigurationManager m_configurationManager;
        private readonly IConfigurationValidator m_configurationValidator;
        private readonly IWizardContext m_wizardContext;
        private readonly IDriveConnectivityService m_driveConnectivityService;
        private readonly IDriveConnector m_driveConnector;
        private readonly IDriveStartupModeProvider m_driveStartupModeProvider;
        private readonly IEventAggregator m_eventAggregator;
        private readonly GoOnlineShowResultDialogFlag m_goOnlineShowResultDialogFlag;
        private readonly IIncompatibleSwVersionsDialog m_incompatibleSwVersionsDialog;
        private readonly IDSLoggerManager m_logger;
        private readonly IUIService m_uiService;

        /// <summary>
        /// Runs both validators first and logs their results together, then decides which result,
        /// if any, is shown. A connection error wins over a configuration error, so with connection
        /// WrongTypeOfBoards and configuration WrongSw the user only sees the board type dialog.
        /// </summary>
        public override void HandleDeviceConnected(DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events.ConnectionStatus connectionStatus)
        {
            m_logger.DebugLog("Current package");
            // The flag object is shared with other code and is set to true before validation, so
            // the check after validation returns early only if something during validation has
            // cleared it.
            m_goOnlineShowResultDialogFlag.GoOnlineShowResultDialog = true;
            var channels = m_driveConnectivityService.Channels;
            // Only DriveStartupPackage entries of the open packages take part. The array may be
            // empty, and it is passed as is to both the validator lookup and the validation.
            var currentPackage = m_projectManagementService.CurrentPackages.OfType<DriveStartupPackage>().ToArray();
            var mode = m_driveStartupModeProvider.GetCurrentMode();

            // The connection validator is chosen in two steps: first a factory for the current
            // startup mode, then a validator that fits the current packages.
            var factory = m_connectionValidatorFactory.GetConnectionValidatorFactory(mode);

            ConnectionValidationResult connectionValidationResult =
                factory
                    .GetConnectionValidator(currentPackage)
                    .Validate(channels, currentPackage);

            // The configuration check compares the channels with every stored configuration and
            // does not depend on the connection result.
            var configurationValidatorResult = m_configurationValidator.Validate(channels, m_configurationManager.GetAll());
            m_logger.DebugLog("Connection Wizard Results: Connection Validator:{0} and ConfigurationValidator:{1}",
                new object[] { connectionValidationResult, configurationValidatorResult });

            if (!m_goOnlineShowResultDialogFlag.GoOnlineShowResultDialog)
                return;

            // Any connection result other than Ok goes straight to the dialog, and the
            // configuration result is then ignored.
            if (connectionValidationResult != ConnectionValidationResult.Ok)
            {
                HandleConnectionValidationErrors(connectionValidationResult, currentPackage);
                return;
            }

            // Both checks passed, so no dialog is shown.
            if (configurationValidatorResult == ConfigurationValidatorResult.Ok)
                return;

            // WrongSw has no case of its own in the handler, so it reuses the board version
            // dialog: configuration WrongSw with connection Ok is shown as WrongVersionOfBoards.
            if (configurationValidatorResult == ConfigurationValidatorResult.WrongSw)
                connectionValidationResult = ConnectionValidationResult.WrongVersionOfBoards;

            // Any other non-success configuration result reaches here with
            // connectionValidationResult still Ok, which the switch below rejects with
            // ArgumentOutOfRangeException.
            HandleConnectionValidationErrors(connectionValidationResult, currentPackage);
        }

        /// <summary>
        /// A new connection moves this state on to the second-time-with-project strategy. Without a
        /// connection, the state stays as it is.
        /// </summary>
        public override ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterConnectionStatusChanged(DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events.ConnectionStatus connectionStatus, DRAVEVIO.DriveStartup.WizardEngine.ProjectInfo project)
        {
            return connectionStatus.IsConnected ? ConnectionAndProjectHandlingStrategyEnum.SecondTimeConnectionStrategyWithProject : ConnectionAndProjectHandlingStrategyEnum.FirstTimeConnectionStrategyWithProject;
        }

        public override ConnectionAndProjectHandlingStrategyEnum UpdateCurrentlyRunningStrategyAfterProjectStatusChanged(DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events.ConnectionStatus connectionStatus, DRAVEVIO.DriveStartup.WizardEngine.ProjectInfo project)
        {
            // Staying requires both a non-null project and an opened project in the base check. If
            // either fails, the strategy falls back to first-time-without-project.
            return project != null && IsProjectOpened() ? ConnectionAndProjectHandlingStrategyEnum.FirstTimeConnectionStrategyWithProject : ConnectionAndProjectHandlingStrategyEnum.FirstTimeConnectionStrategyWithoutProject;
        }

        private IIncompatibleSwVersionsDialog PrepareIncompatibleSwVersionsDialog(IIncompatibleSwVersionsDialog dialog)
        {
            dialog.HelpEnabled = true;
            dialog.HelpLink = Path.Combine(FileUtils.GetDocumentationPath(null), m_applicationConfigurationProvider?.GoOnlineTroubleshootingManual ?? "");
            return dialog;
        }

        /// <summary>
        /// Maps the mismatch kind to its case handler and gives it the same two choices. Proceed
        /// unloads the project and reports true, which keeps the connection and drops the project.
        /// Cancel closes communication and reports false, which keeps the project and drops the
        /// connection. The returned value is whatever the handler's Handle returns for the chosen
        /// option.
        /// </summary>
        private bool HandleConnectionValidationErrors(
            ConnectionValidationResult validationResult,
            DriveStartupPackage[] currentPackages)
        {
            IProject2ConnectionStateBindingErrorHandler errorHandler;

            // Each case builds a new handler on the shared incompatible-versions dialog and the
            // connectivity service, so the dialog instance is reused across cases.
            switch (validationResult)
            {
                case ConnectionValidationResult.WrongNumberOfBoards:
                    var wrongNumberOfBoardsErrorHandler =
                        new WrongNumberOfBoardsCaseHandler(m_incompatibleSwVersionsDialog, m_driveConnectivityService);
                    wrongNumberOfBoardsErrorHandler.Options = new[]
                    {
                        new ConnectionValidationErrorDialogOptions(Translator.Translate(LanguageConstants.PROCEED),
                            DialogResult.OK,
                            () =>
                            {
                                m_projectManagementService.UnloadProject();
                                return true;
                            }),
                        new ConnectionValidationErrorDialogOptions(Translator.Translate(LanguageConstants.CANCEL),
                            DialogResult.Cancel,
                            () =>
                            {
                                m_driveConnectivityService.CloseCommunication();
                                return false;
                            }),
                    };
                    errorHandler = wrongNumberOfBoardsErrorHandler;
                    break;
                case ConnectionValidationResult.WrongTypeOfBoards:
                    var wrongTypeOfBoardsErrorHandler =
                        new WrongTypeOfBoardsCaseHandler(m_incompatibleSwVersionsDialog, m_driveConnectivityService);
                    wrongTypeOfBoardsErrorHandler.Options = new[]
                    {
                        new ConnectionValidationErrorDialogOptions(Translator.Translate(LanguageConstants.PROCEED),
                            DialogResult.OK,
                            () =>
                            {
                                m_projectManagementService.UnloadProject();
                                return true;
                            }),
                        new ConnectionValidationErrorDialogOptions(Translator.Translate(LanguageConstants.CANCEL),
                            DialogResult.Cancel,
                            () =>
                            {
                                m_driveConnectivityService.CloseCommunication();
                                return false;
                            }),
                    };
                    errorHandler = wrongTypeOfBoardsErrorHandler;
                    break;
                // Unlike the other two cases, Proceed here is bound to DialogResult.Yes instead of
                // OK, so the dialog for this case has to return Yes for the unload action to run.
                case ConnectionValidationResult.WrongVersionOfBoards:
                    var wrongVersionOfBoardsHandler =
                        new WrongVersionOfBoardsCaseHandler(m_incompatibleSwVersionsDialog, m_driveConnectivityService);
                    wrongVersionOfBoardsHandler.Options = new[]
                    {
                        new ConnectionValidationErrorDialogOptions(Translator.Translate(LanguageConstants.PROCEED),
                            DialogResult.Yes,
                            () =>
                            {
                                m_projectManagementService.UnloadProject();
                                return true;
                            }),
                        new ConnectionValidationErrorDialogOptions(Translator.Translate(LanguageConstants.CANCEL),
                            DialogResult.Cancel,
                            () =>
                            {
                                m_driveConnectivityService.CloseCommunication();
                                return false;
                            }),
                    };
                    errorHandler = wrongVersionOfBoardsHandler;
                    break;
                default:
                    // Ok and any other value are not mismatches, so reaching here is an
                    // error.
                    throw new System.ArgumentOutOfRangeException("Wrong connection state");
            }

            // The packages passed in are the ones that failed validation, so the handler can show
            // them in its dialog.
            return errorHandler.Handle(currentPackages);
        }
    }
}
