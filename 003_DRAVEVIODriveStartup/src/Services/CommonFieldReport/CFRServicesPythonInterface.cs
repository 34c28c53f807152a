/*
 * Exposes the field-report web service, the wizard's current step and the board-structure and
 * selection-list stores as plain calls that return CFRResponse results or lists. Most web calls
 * run inside DoWithReturn and RunWithProgress. Each service response then passes through
 * GetSuccessStatusCodeCFRResponse, whose chain of status checks turns the first matching failure
 * into a logged message and an error response. Configuration comes from the current step's
 * component, or from the injected configuration when there is none. Its Identyfier keys the
 * containers that RetrieveIbInfo fills and the Get* queries later read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Text;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DS.DataAccess.Api.WebServices;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.SelectionLists;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.WizardEngine.CommonBoardStructure;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Services.CommonFieldReport
{
    public class CFRServicesPythonInterface : ICFRServicesPythonInterface
    {
        protected readonly IApplicationLanguageService m_applicationLanguageService;
        protected readonly IConfigpkgLanguageService m_configpkgLanguageService;

        /// <summary>
        /// Text resolved once in the constructor and reused by AddAttachement as the starting table
        /// value whenever the binding has no item or only a blank value.
        /// </summary>
        private readonly string _noCabinetInfoListSelected;
        private readonly ICfrParametersBinder m_binder;
        private readonly ICommonFieldReportConfigurationProvider m_cfrConfiguration;
        private readonly ICfrWebServiceExceptionHandler m_cfrWebServiceExceptionHandler;
        private readonly ICommonBoardStructureContainersManager m_commonBoardStructureContainersManager;
        private readonly ICommonBoardStructureManager m_commonBoardStructureManager;
        private readonly ICommonBoardStructureProcessor m_commonBoardStructureProcessor;
        private readonly ICommonFieldReportService m_commonFieldReportService;
        private readonly IConfiguration m_configuration;
        private readonly ICFRIntermediateConfigurationFactory m_configurationFactory;
        private readonly IConfigurationManager m_configurationManager;
        private readonly IFileService m_fileService;
        private readonly IFileSystem m_fileSystem;
        private readonly IDSLoggerManager m_loggerManager;
        private readonly INavigationService m_navigationService;
        private readonly IProjectPathProvider m_pathProvider;
        /// <summary>
        /// Lazy, so the project management service is only resolved the first time AddAttachement
        /// or GetAttachementsFolder reads its CurrentProject.
        /// </summary>
        private readonly Lazy<IProjectManagementService> m_projectManagement;
        private readonly ICFRRequestFactory m_requestFactory;
        private readonly ISelectionListContainersManager m_selectionListContainersManager;
        private readonly ISelectionListsManager m_selectionListsManager;
        private readonly IUIService m_uiService;
        private readonly IWizardStepLinkedStepManager m_wizardStepLinkedStepManager;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CFRServicesPythonInterface(
            IUIService uiService,
            INavigationService navigationService,
            ICFRIntermediateConfigurationFactory configurationFactory,
            IFileService fileService,
            ICFRRequestFactory requestFactory,
            ICommonFieldReportService commonFieldReportService,
            IConfiguration configuration,
            IFileSystem fileSystem,
            IProjectPathProvider pathProvider,
            Lazy<IProjectManagementService> projectManagement,
            ICfrParametersBinder binder,
            ISelectionListsManager selectionListsManager,
            ICommonBoardStructureManager commonBoardStructureManager,
            ISelectionListContainersManager selectionListContainersManager,
            ICommonBoardStructureContainersManager commonBoardStructureContainersManager,
            ICommonFieldReportConfigurationProvider cfrConfiguration,
            ICommonBoardStructureProcessor commonBoardStructureProcessor,
            ICfrWebServiceExceptionHandler cfrWebServiceExceptionHandler,
            IConfigurationManager configurationManager,
            IWizardStepLinkedStepManager wizardStepLinkedStepManager,
            IDSLoggerManager loggerManager)
        {
            // The translation runs once here, so every later AddAttachement call reuses this same
            // stored string instead of translating again.
            _noCabinetInfoListSelected = Translator.Translate(20756);
            m_loggerManager = loggerManager;
            m_wizardStepLinkedStepManager = wizardStepLinkedStepManager;
            m_configurationManager = configurationManager;
            m_cfrWebServiceExceptionHandler = cfrWebServiceExceptionHandler;
            m_selectionListContainersManager = selectionListContainersManager;
            m_commonBoardStructureManager = commonBoardStructureManager;
            m_commonBoardStructureContainersManager = commonBoardStructureContainersManager;
            m_selectionListsManager = selectionListsManager;
            m_binder = binder;
            m_navigationService = navigationService;
            m_configurationFactory = configurationFactory;
            m_fileService = fileService;
            m_requestFactory = requestFactory;
            m_uiService = uiService;
            m_configuration = configuration;
            m_commonFieldReportService = commonFieldReportService;
            m_fileSystem = fileSystem;
            m_pathProvider = pathProvider;
            m_projectManagement = projectManagement;
            m_commonBoardStructureManager = commonBoardStructureManager;
            m_cfrConfiguration = cfrConfiguration;
            m_commonBoardStructureProcessor = commonBoardStructureProcessor;
        }

        /// <summary>
        /// Adds one row of (attachmentType, boardType, relativePath) to the data table stored under
        /// attachementsDataBinding, unless a row with that path is already there. Returns false
        /// without touching the configuration when the file is missing or configuration is null.
        /// Returns true both when a row was added and when the path was already listed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddAttachement(
            string attachementsDataBinding,
            string attachmentType,
            string boardType,
            string relativePath,
            IConfiguration configuration)
        {
            // The path is resolved against the folder that holds the current project file. For
            // example, a project at C:\P\proj.x with relativePath a\b.pdf gives C:\P\a\b.pdf. If
            // relativePath is already rooted, Path.Combine returns it unchanged.
            string attachementPath = Path.Combine(
                Path.GetDirectoryName(m_projectManagement.Value.CurrentProject.Location),
                relativePath);
            // The file check runs before the null-configuration check, so a missing file is
            // reported even when no configuration was passed.
            if (!m_fileSystem.File.Exists(attachementPath))
            {
                m_loggerManager.LogWarning(string.Format(Translator.Translate(20944), attachementPath));
                return false;
            }

            if (configuration == null)
            {
                m_loggerManager.LogWarning(Translator.Translate(21048));
                return false;
            }

            // The item may be absent, in which case the table starts from the placeholder text and
            // is written back through configuration.Set below.
            ConfigurationItem configurationItem = configuration[attachementsDataBinding];

            // A null item, or a value that is empty or only whitespace, both seed the table with
            // _noCabinetInfoListSelected rather than an empty string.
            string tableValue = configurationItem == null || string.IsNullOrWhiteSpace(configurationItem.Value)
                ? _noCabinetInfoListSelected
                : configurationItem.Value;

            var cfrDataTableViewModel = new CfrDataTableViewModel(tableValue);

            // Column index 2 is the third cell, which matches the position of relativePath in the
            // rows built below. A match therefore means the attachment is already listed.
            IEnumerable<string> enumerable = cfrDataTableViewModel.Find(2, relativePath);
            // A null result from Find is treated like an empty one, so the row is added in both
            // cases.
            if (!(enumerable?.Any()).GetValueOrDefault())
            {
                cfrDataTableViewModel.AddRow(new List<string> {attachmentType, boardType, relativePath});
            }

            // A missing item has to be created through Set. An existing item is updated in place,
            // so any other reference to it sees the new table text.
            if (configurationItem == null)
            {
                configuration.Set(attachementsDataBinding, cfrDataTableViewModel.GetValueFromDataSource());
            }
            else
            {
                configurationItem.Value = cfrDataTableViewModel.GetValueFromDataSource();
            }

            return true;
        }

        /// <summary>
        /// Pushes a raw service response onto the current wizard step through the parameter binder.
        /// It needs a non-empty string and an active step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BindComponents(string responseContent)
        {
            // Null and empty input raise different exception types. A string of only spaces passes
            // both checks and reaches the binder.
            if (responseContent == null)
            {
                throw new ArgumentNullException(Translator.Translate(21136));
            }

            if (string.IsNullOrEmpty(responseContent))
            {
                throw new ArgumentException(Translator.Translate(21170));
            }

            // Thrown rather than returned, so callers get no CFRResponse here and must handle the
            // exception themselves.
            if (m_navigationService.CurrentStep == null)
            {
                throw new InvalidOperationException(Translator.Translate(21248));
            }

            m_binder.BindParameters(m_navigationService.CurrentStep, responseContent);
        }

        /// <summary>
        /// Builds the intermediate file text from the current step's configuration and its
        /// selection lists, writes it to a temporary .xml file and opens it, and returns the text.
        /// Any failure during the build or save is shown to the user, and the method then returns
        /// an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CreateAndOpenCFRIntermediateFile()
        {
            string intermediateFileContent = string.Empty;

            // This check sits outside the try block, so a missing step propagates as an exception
            // instead of being shown through ShowError.
            if (m_navigationService.CurrentStep == null)
            {
                throw new InvalidOperationException(Translator.Translate(21248));
            }

            try
            {
                // The selection lists are looked up by the same step configuration that is passed
                // to the factory, so the file combines that configuration's values with its lists.
                SelectionList[] selectionLists =
                    m_selectionListContainersManager.GetSelectionLists(
                        ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration);

                // The factory result is cast to string, so a non-string result raises
                // InvalidCastException, which the catch below shows to the user.
                intermediateFileContent = (string) m_configurationFactory.Create(
                    (IConfiguration) ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration,
                    selectionLists);

                m_fileService.SaveTemporaryFileAndOpen(intermediateFileContent, ".xml");
                return intermediateFileContent;
            }
            catch (Exception exception)
            {
                m_uiService.ShowError(exception.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the request body for methodName from the current step's configuration and a
        /// template, saves it to a temporary .xml file and opens it, and returns the body. Failures
        /// are shown and yield an empty string. A missing step throws before the try block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CreateCFRRequest(string methodName)
        {
            if (m_navigationService.CurrentStep == null)
            {
                throw new InvalidOperationException(Translator.Translate(21248));
            }

            try
            {
                var errorMessages = new List<string>();

                string requestBody = m_requestFactory.CreateCFRRequestWithTemplate(
                    (IConfiguration) ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration, methodName,
                    ref errorMessages);

                m_fileService.SaveTemporaryFileAndOpen(requestBody, ".xml");

                return requestBody;
            }
            catch (Exception exception)
            {
                m_uiService.ShowError(exception.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Downloads one REST resource under a cancelable progress display. It returns a dictionary
        /// holding the single file name and its bytes on success. On a null response it returns
        /// Empty. On failure it returns an error response with an empty dictionary and a message.
        /// Failures are logged but not shown to the user here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CFRResponse<IDictionary<string, byte[]>> DownloadRestResource(
            string email,
            string restUrl,
            string fileName,
            IExpressionEvaluator evaluator)
        {
            // With this flag set, ShowError is skipped both in this method and inside the status
            // chain, so callers only learn of a failure from the returned response and the log.
            bool suppressUserNotification = true;

            try
            {
                CfrRestWebServiceResponse response = null;

                // fileName is only used in the progress text and the success message. The
                // dictionary key comes from response.FileName instead.
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    fileName = restUrl;
                }

                // The notifier is disposed once RunWithProgress returns. Its token lets the user
                // cancel the service call while the download runs.
                using (var notyfier = new CancelableProgressNotyfier())
                {
                    m_uiService.RunWithProgress(
                        () =>
                        {
                            notyfier.Notify(string.Format(Translator.Translate(23278), fileName));
                            // The lambda assigns the captured local, so response stays null if the
                            // lambda does not complete an assignment.
                            response = m_commonFieldReportService.DownloadRestResource(email, restUrl, evaluator,
                                notyfier.TokenSource.Token);
                        },
                        notyfier);
                }

                if (response == null)
                {
                    return CFRResponse<IDictionary<string, byte[]>>.Empty;
                }

                // ResourceNotFound is handled here first so the message names the request URI. The
                // general chain below would otherwise handle the same code with a generic text.
                Tuple<string, string> result1 = GetRestResourceNotFoundCFRResponse(response);
                if (result1 != null)
                {
                    m_loggerManager.LogError(result1.Item1);
                    if (!suppressUserNotification)
                    {
                        m_uiService.ShowError(result1.Item2);
                    }

                    // The raw service text is kept as the fourth argument, so callers can inspect
                    // the server reply even on failure.
                    return new CFRResponse<IDictionary<string, byte[]>>(
                        new Dictionary<string, byte[]>(), true, result1.Item2,
                        ((CfrWebserviceResponse) response).Response);
                }

                CFRResponse<IDictionary<string, byte[]>> result2 =
                    GetSuccessStatusCodeCFRResponse<IDictionary<string, byte[]>>(response,
                        new Dictionary<string, byte[]>(), "RestResource", suppressUserNotification);

                // Empty is the chain's result when no failure check matched, so anything else is a
                // failure response to pass straight back.
                if (result2 != CFRResponse<IDictionary<string, byte[]>>.Empty)
                {
                    return result2;
                }

                // Success is one entry keyed by the server-supplied file name, with the error flag
                // false and a message formatted with fileName.
                return new CFRResponse<IDictionary<string, byte[]>>(new Dictionary<string, byte[]>
                    {
                        {response.FileName, response.RawBytes}
                    }, false, string.Format(Translator.Translate(21344), fileName),
                    ((CfrWebserviceResponse) response).Response);
            }
            catch (Exception exception)
            {
                // An exception yields an error response with an empty dictionary and the exception
                // message but no raw service text.
                m_loggerManager.LogError(exception);
                if (!suppressUserNotification)
                {
                    m_uiService.ShowError(exception.Message);
                }

                return new CFRResponse<IDictionary<string, byte[]>>(
                    new Dictionary<string, byte[]>(), true, exception.Message);
            }
        }

        /// <summary>
        /// Returns a new list holding every board setting of the container for the current
        /// configuration. An empty list is returned when the container or its items are missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CbsBoardSettingItem> GetAllBoardsSettings()
        {
            // With no current step, or a step without a configuration, the injected configuration
            // is used, and GetCommonBoardStructureContainer creates an empty container if none
            // exists yet for its Identyfier.
            ICommonBoardStructureContainer commonBoardStructureContainer = GetCommonBoardStructureContainer(
                ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration ?? m_configuration);

            if (commonBoardStructureContainer?.BoardSettings?.Items == null)
            {
                return new List<CbsBoardSettingItem>();
            }

            List<CbsBoardSettingItem> boardSettings = new List<CbsBoardSettingItem>();

            // Copying into a fresh list means callers can change the result without affecting the
            // container. An exception during enumeration is logged, and the items copied so far
            // are still returned.
            try
            {
                foreach (CbsBoardSettingItem boardSettingsItem in commonBoardStructureContainer.BoardSettings
                                                                                    .Items)
                {
                    boardSettings.Add(boardSettingsItem);
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }

            return boardSettings;
        }

        /// <summary>
        /// Same flow as GetAllBoardsSettings, but over the container's version lists. Missing data
        /// gives an empty list, and an enumeration error gives the items gathered so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CbsVersionList> GetAllVersionLists()
        {
            ICommonBoardStructureContainer commonBoardStructureContainer = GetCommonBoardStructureContainer(
                ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration ?? m_configuration);

            if (commonBoardStructureContainer?.VersionLists == null)
            {
                return new List<CbsVersionList>();
            }

            List<CbsVersionList> versionLists = new List<CbsVersionList>();
            try
            {
                foreach (CbsVersionList versionList in commonBoardStructureContainer.VersionLists)
                {
                    versionLists.Add(versionList);
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }

            return versionLists;
        }

        /// <summary>
        /// The attachments folder is derived from the resolved configuration together with the
        /// current project, which forces the lazy project service to load.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAttachementsFolder()
        {
            return m_pathProvider.GetPackageAttachmentsDirectoryPath(
                ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration ?? m_configuration,
                m_projectManagement.Value.CurrentProject);
        }

        /// <summary>
        /// Returns the board settings whose BoardDescription.Id equals id after both sides are
        /// trimmed. The comparison is ordinal and case-sensitive, so " 12 " matches "12" but "ab"
        /// does not match "AB".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CbsBoardSettingItem> GetBoardSettingsById(string id)
        {
            ICommonBoardStructureContainer commonBoardStructureContainer = GetCommonBoardStructureContainer(
                ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration ?? m_configuration);

            if (commonBoardStructureContainer?.BoardSettings?.Items == null)
            {
                return new List<CbsBoardSettingItem>();
            }

            List<CbsBoardSettingItem> boardSettingItems = new List<CbsBoardSettingItem>();

            try
            {
                foreach (CbsBoardSettingItem boardSettingsItem in commonBoardStructureContainer.BoardSettings.Items)
                {
                    // A null id, or an item with a null description or Id, throws here. The catch
                    // logs it and returns only the matches found before that item.
                    if (string.Equals(boardSettingsItem.BoardDescription.Id.Trim(), id.Trim()))
                    {
                        boardSettingItems.Add(boardSettingsItem);
                    }
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }

            return boardSettingItems;
        }

        /// <summary>
        /// Same as GetBoardSettingsById but matches on BoardDescription.Name, again trimmed and
        /// case-sensitive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CbsBoardSettingItem> GetBoardSettingsByName(string name)
        {
            ICommonBoardStructureContainer commonBoardStructureContainer = GetCommonBoardStructureContainer(
                ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration ?? m_configuration);

            if (commonBoardStructureContainer?.BoardSettings?.Items == null)
            {
                return new List<CbsBoardSettingItem>();
            }

            List<CbsBoardSettingItem> boardSettingItems = new List<CbsBoardSettingItem>();

            try
            {
                foreach (CbsBoardSettingItem boardSettingsItem in commonBoardStructureContainer.BoardSettings.Items)
                {
                    if (string.Equals(boardSettingsItem.BoardDescription.Name.Trim(), name.Trim()))
                    {
                        boardSettingItems.Add(boardSettingsItem);
                    }
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }

            return boardSettingItems;
        }

        /// <summary>
        /// Follows the same download path as DownloadRestResource, with its own progress text. The
        /// success message is formatted with restUrl instead of fileName, and failures are likewise
        /// returned and logged, not shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CFRResponse<IDictionary<string, byte[]>> GetParameterReports(
            string email,
            string restUrl,
            string fileName,
            IExpressionEvaluator evaluator)
        {
            bool suppressUserNotification = true;

            try
            {
                CfrRestWebServiceResponse response = null;

                if (string.IsNullOrWhiteSpace(fileName))
                {
                    fileName = restUrl;
                }

                using (var notyfier = new CancelableProgressNotyfier())
                {
                    m_uiService.RunWithProgress(
                        () =>
                        {
                            notyfier.Notify(string.Format(Translator.Translate(23350), fileName));
                            response = m_commonFieldReportService.DownloadRestResource(email, restUrl, evaluator,
                                notyfier.TokenSource.Token);
                        },
                        notyfier);
                }

                if (response == null)
                {
                    return CFRResponse<IDictionary<string, byte[]>>.Empty;
                }

                Tuple<string, string> result1 = GetRestResourceNotFoundCFRResponse(response);

                if (result1 != null)
                {
                    m_loggerManager.LogError(result1.Item1);
                    if (!suppressUserNotification)
                    {
                        m_uiService.ShowError(result1.Item2);
                    }

                    return new CFRResponse<IDictionary<string, byte[]>>(
                        new Dictionary<string, byte[]>(), true, result1.Item2,
                        ((CfrWebserviceResponse) response).Response);
                }

                CFRResponse<IDictionary<string, byte[]>> result1_1 =
                    GetSuccessStatusCodeCFRResponse<IDictionary<string, byte[]>>(response,
                        new Dictionary<string, byte[]>(), "RestResource", suppressUserNotification);

                if (result1_1 != CFRResponse<IDictionary<string, byte[]>>.Empty)
                {
                    return result1_1;
                }

                // On success the single entry maps response.FileName to the downloaded bytes.
                return new CFRResponse<IDictionary<string, byte[]>>(
                    new Dictionary<string, byte[]>
                    {
                        {response.FileName, response.RawBytes}
                    }, false, string.Format(Translator.Translate(21414), restUrl),
                    ((CfrWebserviceResponse) response).Response);
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
                if (!suppressUserNotification)
                {
                    m_uiService.ShowError(exception.Message);
                }

                return new CFRResponse<IDictionary<string, byte[]>>(
                    new Dictionary<string, byte[]>(), true, exception.Message);
            }
        }

        /// <summary>
        /// Returns the version lists whose BoardDescription.Id equals id after trimming. Any
        /// exception during the scan is logged, and the matches collected until then are returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CbsVersionList> GetVersionListByBoardId(string id)
        {
            ICommonBoardStructureContainer commonBoardStructureContainer = GetCommonBoardStructureContainer(
                ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration ?? m_configuration);

            if (commonBoardStructureContainer?.VersionLists == null)
            {
                return new List<CbsVersionList>();
            }

            List<CbsVersionList> versionListItems = new List<CbsVersionList>();

            try
            {
                foreach (CbsVersionList versionList in commonBoardStructureContainer.VersionLists)
                {
                    if (string.Equals(versionList.BoardDescription.Id.Trim(), id.Trim()))
                    {
                        versionListItems.Add(versionList);
                    }
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }

            return versionListItems;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CbsVersionList> GetVersionListByBoardName(string name)
        {
            // The explicit CurrentStep check resolves to the same configuration as the
            // null-conditional form used by the other queries.
            ICommonBoardStructureContainer commonBoardStructureContainer = GetCommonBoardStructureContainer(
                m_navigationService.CurrentStep != null
                    ? ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration ?? m_configuration
                    : m_configuration);

            if (commonBoardStructureContainer?.VersionLists == null)
            {
                return new List<CbsVersionList>();
            }

            List<CbsVersionList> versionListItems = new List<CbsVersionList>();

            try
            {
                foreach (CbsVersionList versionList in commonBoardStructureContainer.VersionLists)
                {
                    if (string.Equals(versionList.BoardDescription.Name.Trim(), name.Trim()))
                    {
                        versionListItems.Add(versionList);
                    }
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }

            return versionListItems;
        }

        /// <summary>
        /// Passes the response text straight to the board structure processor and returns its
        /// result. Nothing from this class's state is involved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CbsConverterBoardSettings ProcessConverterBoardSettings(string cbsResponse)
        {
            return m_commonBoardStructureProcessor.ProcessConverterBoardSettings(cbsResponse);
        }

        /// <summary>
        /// Fetches board structure data either by full serial number or by product name and running
        /// number. It returns the raw response text as both value and raw response on success, or
        /// an error response from the status chain or the exception handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CFRResponse<string> RetrieveCbsData(
            string email,
            string useFullSerialNumber,
            string serialNumber,
            string productName,
            string runningNumber,
            IExpressionEvaluator evaluator)
        {
            // Both texts are built up front so the EndpointNotFoundException handler can use them
            // without recomputing. Item1 is in the default language for the log, and Item2 is
            // translated for the user.
            Tuple<string, string> messages = ParametersLogMessages(
                useFullSerialNumber, serialNumber, productName, runningNumber);

            // DoWithReturn catches every exception, tries the handler passed last, and otherwise
            // logs, shows and returns an error with string.Empty as value.
            return DoWithReturn(() =>
            {
                CfrWebserviceResponse response = null;

                // Throwing inside the action sends this through DoWithReturn, so the user sees the
                // message as an error dialog rather than getting an exception.
                if (m_navigationService.CurrentStep == null)
                {
                    throw new InvalidOperationException(Translator.Translate(21248));
                }

                m_uiService.RunWithProgress(n =>
                {
                    n.Notify(Translator.Translate(23508));
                    // The mode is chosen by comparing useFullSerialNumber with a translated
                    // string, so the caller must pass the text in the active language for the
                    // serial-number path to be taken.
                    response = useFullSerialNumber == Translator.Translate(21516)
                        ? m_commonFieldReportService.RetrieveCbsDataBySerialNo(email, serialNumber, evaluator)
                        : m_commonFieldReportService.RetrieveCbsDataByProductNameRunningNo(email, productName,
                            runningNumber, evaluator);
                });

                // The chain is not suppressed here, so a failure status is both logged as a
                // warning and shown to the user.
                CFRResponse<string> result = GetSuccessStatusCodeCFRResponse(response, string.Empty,
                    "RetrieveCbsData");

                if (result != CFRResponse<string>.Empty)
                {
                    return result;
                }

                return new CFRResponse<string>(response.Response, false,
                    Translator.Translate(23470), response.Response);
            }, string.Empty, ex =>
            {
                // A protocol error carries a server reply in the exception. ReadWebException turns
                // it into a service response so the same status chain can produce the message.
                if (ex is WebException webException && webException.Status == WebExceptionStatus.ProtocolError)
                {
                    CfrWebserviceResponse webServiceResponse = m_cfrWebServiceExceptionHandler.ReadWebException(webException);
                    CFRResponse<string> result = GetSuccessStatusCodeCFRResponse(webServiceResponse, string.Empty,
                        "RetrieveCbsData", false);

                    if (result != CFRResponse<string>.Empty)
                    {
                        return result;
                    }
                }

                // An unreachable endpoint is reported by its parameters, for example the serial
                // number, and logged as a warning without a dialog.
                if (ex is EndpointNotFoundException)
                {
                    m_loggerManager.LogWarning(messages.Item1);
                    return new CFRResponse<string>(string.Empty, true, messages.Item2);
                }

                // Returning Empty hands the exception back to DoWithReturn's generic
                // protocol-error and log-and-show handling.
                return CFRResponse<string>.Empty;
            });
        }

        /// <summary>
        /// Fetches installed-base information by serial number or by product name and running
        /// number. After a good response it reloads selection lists and board structure, then binds
        /// the response onto the current step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CFRResponse<string> RetrieveIbInfo(
            string email,
            string useFullSerialNumber,
            string serialNumber,
            string productName,
            string serialRunningNumber,
            IExpressionEvaluator evaluator)
        {
            Tuple<string, string> messages = ParametersLogMessages(
                useFullSerialNumber, serialNumber, productName, serialRunningNumber);

            return DoWithReturn(() =>
            {
                CfrWebserviceResponse response = null;

                if (m_navigationService.CurrentStep == null)
                {
                    throw new InvalidOperationException(Translator.Translate(21248));
                }

                // The loaders run inside the same progress display as the service call, so the
                // user sees one progress run for the whole refresh.
                m_uiService.RunWithProgress(n =>
                {
                    n.Notify(Translator.Translate(23632));
                    response = useFullSerialNumber == Translator.Translate(21516)
                        ? m_commonFieldReportService.RetrieveIbInfo(email, serialNumber, evaluator)
                        : m_commonFieldReportService.RetrieveIbInfo(email, productName, serialRunningNumber,
                            evaluator);

                    // A null or error response skips loading, leaving the containers as they were,
                    // and the chain below reports the failure.
                    if (response == null || response.IsError)
                    {
                        return;
                    }

                    // The order matters. LoadSelectionLists clears the selection container, and
                    // LoadCommonBoardStructure then adds its cabinet lists to it, so reversing the
                    // calls would wipe those cabinet lists.
                    LoadSelectionLists(email, evaluator);
                    LoadCommonBoardStructure(email, evaluator);
                });

                // A null response reaching this point throws inside DoWithReturn and ends in its
                // generic error handling.
                CFRResponse<string> result = GetSuccessStatusCodeCFRResponse(response,
                    string.Empty, "RetrieveIbInfo", false);

                if (result != CFRResponse<string>.Empty)
                {
                    return result;
                }

                // Binding only happens once the chain has found no failure, so a failed call
                // leaves the step's parameters untouched.
                m_binder.BindParameters(m_navigationService.CurrentStep, response.Response);

                return new CFRResponse<string>(response.Response, false,
                    Translator.Translate(23470), response.Response);
            }, string.Empty, ex =>
            {
                if (ex is WebException webException && webException.Status == WebExceptionStatus.ProtocolError)
                {
                    CfrWebserviceResponse webServiceResponse =
                        m_cfrWebServiceExceptionHandler.ReadWebException(webException);
                    CFRResponse<string> result =
                        GetSuccessStatusCodeCFRResponse(webServiceResponse, string.Empty, "RetrieveIbInfo", false);

                    if (result != CFRResponse<string>.Empty)
                    {
                        return result;
                    }
                }

                // Unlike RetrieveCbsData, this path also shows the error to the user before
                // returning the error response.
                if (ex is EndpointNotFoundException)
                {
                    m_loggerManager.LogWarning(messages.Item1);
                    m_uiService.ShowError(messages.Item2);
                    return new CFRResponse<string>(string.Empty, true, messages.Item2);
                }

                return CFRResponse<string>.Empty;
            });
        }

        /// <summary>
        /// Sends the field report and returns the value read from the response by XPath. The
        /// service receives logRequest, and logResponse controls whether the raw reply is logged
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CFRResponse<string> SaveFieldReport(
            string email,
            bool logRequest,
            bool logResponse,
            IExpressionEvaluator evaluator)
        {
            return DoWithReturn(() =>
            {
                CfrWebserviceResponse response = null;
                // No current-step check here, so the report can be saved without an active wizard
                // step.
                m_uiService.RunWithProgress(n =>
                {
                    n.Notify(Translator.Translate(24000));
                    response =
                        m_commonFieldReportService.SaveFieldReport(email, logRequest,
                            evaluator);
                });

                // A null response is logged in the default language and returned as an error with
                // the translated message. No dialog is shown.
                if (response == null)
                {
                    m_loggerManager.LogWarning(Translator.ToDefaultLanguage(23676));
                    return new CFRResponse<string>(string.Empty, true, Translator.Translate(23676));
                }

                // The raw server reply is written to the information log only when the caller asks
                // for it.
                if (logResponse)
                {
                    m_loggerManager.LogInformation(string.Format(Translator.Translate(23708), response.Response));
                }

                CFRResponse<string> result = GetSuccessStatusCodeCFRResponse(response, string.Empty,
                    "SaveFieldReport", false);

                if (result != CFRResponse<string>.Empty)
                {
                    return result;
                }

                // The chain above has already returned for any non-Success status or IsError, so
                // the error flag here evaluates to false.
                return new CFRResponse<string>(response.Response.GetValueByXPath(Translator.Translate(23944)),
                    response.IsError || response.StatusCode != WebServiceStatusCode.Success,
                    Translator.Translate(23968), response.Response);
            }, string.Empty);
        }

        /// <summary>
        /// Finds the step with id parentStepId and copies its "Cfr_User_Authenticated" item to its
        /// similar steps. The current step is checked first, and the whole step tree is searched
        /// after that.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateCFRUserAuthenticatedInSimilarSteps(string parentStepId)
        {
            IWizardStep step = null;
            object currentStepId = null;
            if (m_navigationService.CurrentStep != null)
            {
                currentStepId = ((IWizardComponent) m_navigationService.CurrentStep).Identyfier;
            }

            // The cast works because the id is held as object. The comparison is then a string
            // value comparison, and two nulls compare equal.
            if ((string) currentStepId == parentStepId)
            {
                step = (IWizardStep) m_navigationService.CurrentStep;
            }

            // Reached when there is no current step, the ids differ, or the match above yielded a
            // null current step.
            if (step == null)
            {
                // The search flattens all root steps through SubSteps and takes the first step
                // whose Identyfier matches. step stays null when none does.
                step =
                    m_navigationService.RootSteps.Descendants(a => a.SubSteps)
                        .FirstOrDefault(x => ((IWizardComponent) x).Identyfier == parentStepId);
            }

            m_wizardStepLinkedStepManager.CopyConfigurationItemToSimilarSteps(step,
                "Cfr_User_Authenticated", null);
        }

        /// <summary>
        /// Authenticates email and password against the service and returns whether the reply marks
        /// the user as authenticated. Failure statuses come back as error responses through the
        /// chain or DoWithReturn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CFRResponse<bool> VerifyMorAccess(
            string email,
            string password,
            IExpressionEvaluator evaluator)
        {
            return DoWithReturn(() =>
            {
                CfrWebserviceResponse response = null;

                m_uiService.RunWithProgress(n =>
                {
                    n.Notify(Translator.Translate(24238));
                    response = m_commonFieldReportService.Authenticate(email, password, evaluator);
                    // The email is stored as Tag so GetFailedStatusCodeCFRResponse can put it into
                    // the user message when the status is Failed.
                    response.Tag = email;
                });

                CFRResponse<bool> result = GetSuccessStatusCodeCFRResponse(response, false, "Authenticate",
                    false);

                if (result != CFRResponse<bool>.Empty)
                {
                    return result;
                }

                // The value is trimmed and compared to "true" ignoring case, so "  TRUE " counts
                // as authenticated and anything else, for example "false" or "1", does not.
                bool authenticated = string.Equals(
                    response.Response.GetValueByXPath(Translator.Translate(24044))
                        .Trim(),
                    "true",
                    StringComparison.InvariantCultureIgnoreCase);

                return new CFRResponse<bool>(authenticated,
                    response.IsError || response.StatusCode != WebServiceStatusCode.Success,
                    authenticated
                        ? Translator.Translate(24158)
                        : Translator.Translate(24106), response.Response);
            }, false);
        }

        /// <summary>
        /// Builds the pair used when an endpoint cannot be reached. Item1 is formatted from the
        /// default-language text for the log, and Item2 from the translated text for the user.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> ParametersLogMessages(string useFullSerialNumber, string serialNumber,
            string productName, string runningNumber)
        {
            StringBuilder defaultLanguageMessage = new StringBuilder();
            StringBuilder translatedMessage = new StringBuilder();

            // This uses the same translated comparison as the callers, so the message matches the
            // lookup mode they chose.
            if (useFullSerialNumber == Translator.Translate(21516))
            {
                defaultLanguageMessage.AppendFormat(Translator.ToDefaultLanguage(21526), serialNumber);
                translatedMessage.AppendFormat(Translator.Translate(21526), serialNumber);
            }
            else
            {
                defaultLanguageMessage.AppendFormat(Translator.ToDefaultLanguage(21578), productName, runningNumber);
                translatedMessage.AppendFormat(Translator.Translate(21578), productName, runningNumber);
            }

            return new Tuple<string, string>(defaultLanguageMessage.ToString(), translatedMessage.ToString());
        }

        /// <summary>
        /// Returns the board structure container registered under the configuration's Identyfier,
        /// creating it on first use. Because containers are shared by identifier, data loaded by
        /// RetrieveIbInfo is what the Get* queries later read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ICommonBoardStructureContainer GetCommonBoardStructureContainer(IConfiguration configuration)
        {
            // A null configuration or a blank Identyfier yields null, and every query turns that
            // into an empty list.
            if (configuration == null)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(configuration.Identyfier))
            {
                return null;
            }

            if (!m_commonBoardStructureContainersManager.Contains(configuration.Identyfier))
            {
                return m_commonBoardStructureContainersManager.Create(configuration.Identyfier);
            }

            return m_commonBoardStructureContainersManager.Get(configuration.Identyfier);
        }

        /// <summary>
        /// Get-or-create for the selection list container keyed by Identyfier. It reads
        /// configuration.Identyfier directly, so configuration must not be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ISelectionListContainer GetCommonSelectionListContainer(IConfiguration configuration)
        {
            if (!m_selectionListContainersManager.Contains(configuration.Identyfier))
            {
                return m_selectionListContainersManager.Create(configuration.Identyfier);
            }

            return m_selectionListContainersManager.Get(configuration.Identyfier);
        }

        /// <summary>
        /// Maps TimedOut to a log and user message pair and returns null for any other status. The
        /// user text is the translated header plus any response text, and the log adds the error or
        /// message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> GetTimedOutStatusCodeCFRResponse(CfrWebserviceResponse response)
        {
            if (response.StatusCode != WebServiceStatusCode.TimedOut)
            {
                return null;
            }

            var logMessage = new StringBuilder();
            var userMessage = new StringBuilder();

            userMessage.AppendLine(Translator.Translate(21626));
            logMessage.AppendLine(Translator.ToDefaultLanguage(21626));

            if (!string.IsNullOrEmpty(response.Response))
            {
                userMessage.AppendLine(response.Response);
                logMessage.AppendLine(response.Response);
            }

            // The log gets the full exception text when IsError is set, or the service message
            // otherwise. The user never sees this part.
            logMessage.AppendLine(response.IsError ? response.Error.ToString() : response.Message);

            return new Tuple<string, string>(logMessage.ToString(), userMessage.ToString());
        }

        /// <summary>
        /// Builds the log and user pair for a failed call. Each side starts from its base text, and
        /// the details read by XPath from the response are added when present, otherwise the
        /// service message is added to the user text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> GetErrorFromCFRResponse(
            string logBaseMessage,
            string userBaseMessage,
            CfrWebserviceResponse response)
        {
            // A null base gives an empty builder, because the StringBuilder string constructor
            // treats null as empty.
            var logMessage = new StringBuilder(logBaseMessage != null ? Translator.ToDefaultLanguage(logBaseMessage) : null);
            var userMessage = new StringBuilder(userBaseMessage != null ? Translator.Translate(userBaseMessage) : null);

            logMessage.AppendLine();

            // A null Response skips the XPath lookup, so the method falls back to
            // response.Message.
            string errorDetails = response.Response?.GetValueByXPath(Translator.Translate(21688));

            // When details are present, the user sees a separate heading line above them, and the
            // log gets the details without that heading.
            if (!string.IsNullOrEmpty(errorDetails))
            {
                logMessage.AppendLine(errorDetails);
                userMessage.AppendLine();
                userMessage.AppendLine(Translator.Translate(21746));
                userMessage.AppendLine(errorDetails);
            }
            else if (!string.IsNullOrEmpty(response.Message))
            {
                userMessage.AppendLine();
                userMessage.AppendLine(response.Message);
            }

            // The exception text goes only to the log, so a stack trace never reaches the user
            // message.
            logMessage.AppendLine(response.IsError ? response.Error.ToString() : response.Message);

            return new Tuple<string, string>(logMessage.ToString(), userMessage.ToString());
        }

        /// <summary>
        /// Uses the same base text for the log and the user message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> GetErrorFromCFRResponse(string baseErrorMessage, CfrWebserviceResponse response)
        {
            return GetErrorFromCFRResponse(baseErrorMessage, baseErrorMessage, response);
        }

        /// <summary>
        /// Runs one status check and turns its message pair into an error response. It returns null
        /// when the check does not apply, which lets the ?? chain in
        /// GetSuccessStatusCodeCFRResponse move on to the next check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CFRResponse<T> CreateCfrResponseFromStatusCodeResult<T>(
            Func<Tuple<string, string>> getStatusCodeResult,
            string response,
            T defaultValue,
            bool suppressUserNotification = false,
            bool logAsError = true)
        {
            if (getStatusCodeResult == null)
            {
                return null;
            }

            Tuple<string, string> statusCodeResult = getStatusCodeResult();
            if (statusCodeResult == null)
            {
                return null;
            }

            // Every chain caller passes logAsError false, so status failures found by the chain
            // are logged as warnings.
            if (logAsError)
            {
                m_loggerManager.LogError(statusCodeResult.Item1);
            }
            else
            {
                m_loggerManager.LogWarning(statusCodeResult.Item1);
            }

            if (!suppressUserNotification)
            {
                m_uiService.ShowError(statusCodeResult.Item2);
            }

            // The error response keeps the caller's default value and the raw service text, with
            // the user message as its message.
            return new CFRResponse<T>(defaultValue, true, statusCodeResult.Item2, response);
        }

        /// <summary>
        /// Maps Failed to a user message formatted with the response Tag, for example the email set
        /// by VerifyMorAccess. The log prefers the service message and appends the raw reply on a
        /// new line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> GetFailedStatusCodeCFRResponse(CfrWebserviceResponse response)
        {
            if (response.StatusCode != WebServiceStatusCode.Failed)
            {
                return null;
            }

            var logMessage = new StringBuilder();
            var userMessage = new StringBuilder();

            userMessage.AppendFormat(Translator.Translate(21796), response?.Tag ?? string.Empty);

            // The log uses the service message when there is one, and otherwise the same format as
            // the user text in the default language.
            if (!string.IsNullOrEmpty(response.Message))
            {
                logMessage.Append(response.Message);
            }
            else
            {
                logMessage.AppendFormat(Translator.ToDefaultLanguage(21796), response?.Tag ?? string.Empty);
            }

            if (!string.IsNullOrEmpty(response.Response))
            {
                logMessage.AppendLine();
                logMessage.Append(response.Response);
            }

            return new Tuple<string, string>(logMessage.ToString(), userMessage.ToString());
        }

        /// <summary>
        /// Maps InvalidRequest to the generic detailed error pair and returns null for any other
        /// status.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> GetInvalidWebServiceStatusCodeCFRResponse(CfrWebserviceResponse response)
        {
            if (response.StatusCode != WebServiceStatusCode.InvalidRequest)
            {
                return null;
            }

            return GetErrorFromCFRResponse(Translator.Translate(21854), response);
        }

        /// <summary>
        /// Maps IpLocked to its own detailed error pair and returns null for any other status.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> GetIPLockedStatusCodeCFRResponse(CfrWebserviceResponse response)
        {
            if (response.StatusCode != WebServiceStatusCode.IpLocked)
            {
                return null;
            }

            return GetErrorFromCFRResponse(Translator.Translate(21904), response);
        }

        /// <summary>
        /// Maps ResourceNotFound to the same generic text as InvalidRequest, with the server's
        /// details appended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> GetResourceNotFoundStatusCodeCFRResponse(CfrWebserviceResponse response)
        {
            if (response.StatusCode != WebServiceStatusCode.ResourceNotFound)
            {
                return null;
            }

            return GetErrorFromCFRResponse(Translator.Translate(21854), response);
        }

        /// <summary>
        /// Last check in the chain and a catch-all. Any status other than Success that no earlier
        /// check handled gives a log text such as "StatusCode X", where X is the enum name, plus a
        /// generic user text. A Success status with IsError set gives the detailed error pair
        /// instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> GetValidationStatusCodeCFRResponse(CfrWebserviceResponse response)
        {
            if (response.StatusCode != WebServiceStatusCode.Success)
            {
                const string formattedString = "StatusCode {0}";
                return new Tuple<string, string>(string.Format(formattedString, response.StatusCode),
                    Translator.Translate(21854));
            }

            if (response.IsError)
            {
                return GetErrorFromCFRResponse(Translator.Translate(21854), response);
            }

            // Null here means the response passed every check, so the chain ends in Empty.
            return null;
        }

        /// <summary>
        /// Used only by the two REST downloads. It puts the request URI into both messages when the
        /// resource was not found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> GetRestResourceNotFoundCFRResponse(CfrRestWebServiceResponse response)
        {
            if (((CfrWebserviceResponse) response).StatusCode != WebServiceStatusCode.ResourceNotFound)
            {
                return null;
            }

            var userMessage = string.Format(Translator.Translate(22062), response.RequestUri);
            var logMessage = string.Format(Translator.ToDefaultLanguage(22062), response.RequestUri);
            return new Tuple<string, string>(logMessage, userMessage);
        }

        /// <summary>
        /// Maps InvalidCfrUserCredentials to an error pair whose base text names methodName, then
        /// adds the server's details.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> GetInvalidCfrUserCredentialsStatusCodeCFRResponse(
            CfrWebserviceResponse response, string methodName)
        {
            if (response.StatusCode != WebServiceStatusCode.InvalidCfrUserCredentials)
            {
                return null;
            }

            string logMessage = string.Format(Translator.ToDefaultLanguage(22158), methodName);
            string userMessage = string.Format(Translator.Translate(22158), methodName);
            return GetErrorFromCFRResponse(logMessage, userMessage, response);
        }

        /// <summary>
        /// Runs the status checks in a fixed order, and the first one that applies logs its
        /// message, shows it unless suppressed, and returns an error response. Empty means no check
        /// applied. The catch-all validation check must stay last, or it would replace the specific
        /// messages of the earlier checks. Each check is wrapped in a lambda so it only runs when
        /// every earlier one returned null. response must not be null, because its Response is read
        /// for every call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CFRResponse<T> GetSuccessStatusCodeCFRResponse<T>(
            CfrWebserviceResponse response,
            T defaultValue,
            string methodName,
            bool suppressUserNotification = false)
        {
            return CreateCfrResponseFromStatusCodeResult(
                       () => GetInvalidCfrUserCredentialsStatusCodeCFRResponse(response, methodName),
                       response.Response, defaultValue, suppressUserNotification, false)
                   ?? CreateCfrResponseFromStatusCodeResult(
                       () => GetIPLockedStatusCodeCFRResponse(response),
                       response.Response, defaultValue, suppressUserNotification, false)
                   ?? CreateCfrResponseFromStatusCodeResult(
                       () => GetSystemErrorStatusCodeCFRResponse(response),
                       response.Response, defaultValue, suppressUserNotification, false)
                   ?? CreateCfrResponseFromStatusCodeResult(
                       () => GetInvalidWebServiceStatusCodeCFRResponse(response),
                       response.Response, defaultValue, suppressUserNotification, false)
                   ?? CreateCfrResponseFromStatusCodeResult(
                       () => GetFailedStatusCodeCFRResponse(response),
                       response.Response, defaultValue, suppressUserNotification, false)
                   ?? CreateCfrResponseFromStatusCodeResult(
                       () => GetTimedOutStatusCodeCFRResponse(response),
                       response.Response, defaultValue, suppressUserNotification, false)
                   ?? CreateCfrResponseFromStatusCodeResult(
                       () => GetResourceNotFoundStatusCodeCFRResponse(response),
                       response.Response, defaultValue, suppressUserNotification, false)
                   ?? CreateCfrResponseFromStatusCodeResult(
                       () => GetValidationStatusCodeCFRResponse(response),
                       response.Response, defaultValue, suppressUserNotification, false)
                   ?? CFRResponse<T>.Empty;
        }

        /// <summary>
        /// Maps ModelGenerationError to a pair where the user sees the exception message and the
        /// log gets the service message plus the full exception text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<string, string> GetSystemErrorStatusCodeCFRResponse(CfrWebserviceResponse response)
        {
            if (response.StatusCode != WebServiceStatusCode.ModelGenerationError)
            {
                return null;
            }

            var logMessage = new StringBuilder(Translator.ToDefaultLanguage(22212));
            var userMessage = new StringBuilder(Translator.Translate(22212));

            userMessage.AppendLine();
            logMessage.AppendLine();
            logMessage.AppendLine(response.Message);

            if (response.IsError)
            {
                userMessage.AppendLine(response.Error.Message);
                logMessage.AppendLine(response.Error.ToString());
            }

            return new Tuple<string, string>(logMessage.ToString(), userMessage.ToString());
        }

        /// <summary>
        /// Runs action and funnels every exception into a CFRResponse, so callers never see an
        /// exception. A null action returns an error carrying default(R) rather than defaultValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CFRResponse<R> DoWithReturn<R>(
            Func<CFRResponse<R>> action,
            R defaultValue = default,
            Func<Exception, CFRResponse<R>> func = null)
        {
            try
            {
                if (action == null)
                {
                    return new CFRResponse<R>(default(R), true, Translator.Translate(22266));
                }

                return action();
            }
            catch (Exception exception)
            {
                // The caller's handler gets the first chance. Empty from it means "not handled"
                // and continues to the generic steps.
                if (func != null)
                {
                    CFRResponse<R> response = func(exception);
                    if (response != CFRResponse<R>.Empty)
                    {
                        return response;
                    }
                }

                // A protocol error is read back into a service response and checked with the label
                // "DynamicWebServiceInvocation", and it is shown to the user since suppression is
                // off.
                if (exception is WebException webException &&
                    webException.Status == WebExceptionStatus.ProtocolError)
                {
                    CfrWebserviceResponse response = m_cfrWebServiceExceptionHandler.ReadWebException(webException);
                    CFRResponse<R> cFRResponse =
                        GetSuccessStatusCodeCFRResponse(response, default(R), "DynamicWebServiceInvocation", false);

                    if (cFRResponse != CFRResponse<R>.Empty)
                    {
                        return cFRResponse;
                    }
                }

                // This is the fallback for anything unhandled. It logs, shows the exception
                // message and returns defaultValue flagged as an error.
                this.m_loggerManager.LogError(exception);
                this.m_uiService.ShowError(exception.Message);
                return new CFRResponse<R>(defaultValue, true, exception.Message);
            }
        }

        /// <summary>
        /// Fetches product cabinet, board cabinet config, board settings and version lists into the
        /// board structure container. Each fetch runs on its own, so one failure does not stop the
        /// others. The two cabinet lists are also added to the selection list container.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadCommonBoardStructure(string email, IExpressionEvaluator evaluator)
        {
            // Both containers are keyed by the same configuration Identyfier, so they belong to
            // the same step configuration.
            ISelectionListContainer selectionListContainer = GetCommonSelectionListContainer(
                ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration ?? m_configuration);

            if (selectionListContainer == null)
            {
                return;
            }

            ICommonBoardStructureContainer commonBoardStructureContainer = GetCommonBoardStructureContainer(
                ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration ?? m_configuration);

            if (commonBoardStructureContainer == null)
            {
                return;
            }

            // Each fetch is passed as a lambda and only runs after the Set method has checked its
            // arguments, inside that method's try block.
            SetProductCabinetList(commonBoardStructureContainer,
                () => m_commonBoardStructureManager.GetProductCabinetList(email, evaluator), selectionListContainer);
            SetBoardCabinetConfigList(commonBoardStructureContainer,
                () => m_commonBoardStructureManager.GetBoardCabinetConfigList(email, evaluator), selectionListContainer);
            SetBoardSettings(commonBoardStructureContainer,
                () => m_commonBoardStructureManager.GetBoardSettings(email, evaluator));
            SetVersionLists(commonBoardStructureContainer,
                () => m_commonBoardStructureManager.GetVersionLists(email, evaluator));
        }

        /// <summary>
        /// Clears the selection list container, then fetches one list per method name configured
        /// for the endpoint and adds each successful result. A failed fetch is logged and skipped,
        /// and the loop continues with the remaining methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSelectionLists(string email, IExpressionEvaluator evaluator)
        {
            ISelectionListContainer selectionListContainer = GetCommonSelectionListContainer(
                ((IWizardComponent) m_navigationService.CurrentStep)?.Configuration ?? m_configuration);

            if (selectionListContainer == null)
            {
                return;
            }

            ((ICollection<SelectionList>) selectionListContainer).Clear();

            // The method names come from the endpoint's configured Methods values, so the loaded
            // set of lists follows the configuration rather than a fixed list.
            foreach (string methodName in m_cfrConfiguration.EndpointConfigurations[Translator.Translate(22370)]
                                                              .Methods.Values)
            {
                SetSelectionList(selectionListContainer,
                    () => m_selectionListsManager.GetSelectionListByMethodName(email, methodName, evaluator));
            }
        }

        /// <summary>
        /// Stores a successful board cabinet config reply in the board structure container and in
        /// the selection list container.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetBoardCabinetConfigList(
            ICommonBoardStructureContainer commonBoardStructureContainer,
            Func<CfrWebserviceResponse> getResponse,
            ISelectionListContainer selectionListContainer)
        {
            if (commonBoardStructureContainer == null || getResponse == null)
            {
                return;
            }

            try
            {
                // The fetch runs inside the try block, so a network exception is logged here and
                // does not stop LoadCommonBoardStructure.
                CfrWebserviceResponse response = getResponse();
                if (response.StatusCode == WebServiceStatusCode.Success)
                {
                    commonBoardStructureContainer.SetBoardCabinetConfigList(response.Response);
                    selectionListContainer.Set(response.Response);
                }
                else
                {
                    // For a failed status the chain only logs a warning, because suppression is
                    // on. Its returned response is discarded.
                    GetSuccessStatusCodeCFRResponse(response, string.Empty, Translator.Translate(22404), true);
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }
        }

        /// <summary>
        /// Stores a successful board settings reply in the container. A failed status is logged as
        /// a warning through the chain, and exceptions are logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetBoardSettings(
            ICommonBoardStructureContainer commonBoardStructureContainer,
            Func<CfrWebserviceResponse> getResponse)
        {
            if (commonBoardStructureContainer == null || getResponse == null)
            {
                return;
            }

            try
            {
                CfrWebserviceResponse response = getResponse();
                if (response.StatusCode == WebServiceStatusCode.Success)
                {
                    commonBoardStructureContainer.SetBoardSettings(response.Response);
                }
                else
                {
                    GetSuccessStatusCodeCFRResponse(response, string.Empty, Translator.Translate(22404), true);
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }
        }

        /// <summary>
        /// Adds one successful selection list reply to the container. Failures are logged only, so
        /// the list is simply absent afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetSelectionList(
            ISelectionListContainer selectionListContainer,
            Func<CfrWebserviceResponse> getResponse)
        {
            if (selectionListContainer == null || getResponse == null)
            {
                return;
            }

            try
            {
                CfrWebserviceResponse response = getResponse();
                if (response.StatusCode == WebServiceStatusCode.Success)
                {
                    selectionListContainer.Set(response.Response);
                }
                else
                {
                    GetSuccessStatusCodeCFRResponse(response, string.Empty, Translator.Translate(22404), true);
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }
        }

        /// <summary>
        /// Stores a successful product cabinet reply in the board structure container and in the
        /// selection list container, where it sits alongside the lists loaded by
        /// LoadSelectionLists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetProductCabinetList(
            ICommonBoardStructureContainer commonBoardStructureContainer,
            Func<CfrWebserviceResponse> getResponse,
            ISelectionListContainer selectionListContainer)
        {
            if (commonBoardStructureContainer == null || getResponse == null)
            {
                return;
            }

            try
            {
                CfrWebserviceResponse response = getResponse();
                if (response.StatusCode == WebServiceStatusCode.Success)
                {
                    commonBoardStructureContainer.SetProductCabinetList(response.Response);
                    selectionListContainer.Set(response.Response);
                }
                else
                {
                    GetSuccessStatusCodeCFRResponse(response, string.Empty, Translator.Translate(22404), true);
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }
        }

        /// <summary>
        /// Stores a successful version list reply in the container, which GetAllVersionLists and
        /// the version queries then read. Failed statuses and exceptions are logged only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetVersionLists(
            ICommonBoardStructureContainer commonBoardStructureContainer,
            Func<CfrWebserviceResponse> getResponse)
        {
            if (commonBoardStructureContainer == null || getResponse == null)
            {
                return;
            }

            try
            {
                CfrWebserviceResponse response = getResponse();
                if (response.StatusCode == WebServiceStatusCode.Success)
                {
                    commonBoardStructureContainer.SetVersionLists(response.Response);
                }
                else
                {
                    GetSuccessStatusCodeCFRResponse(response, string.Empty, Translator.Translate(22404), true);
                }
            }
            catch (Exception exception)
            {
                m_loggerManager.LogError(exception);
            }
        }
    }
}
