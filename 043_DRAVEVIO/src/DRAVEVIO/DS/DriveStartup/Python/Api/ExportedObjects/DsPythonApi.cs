/*
 * Gives IronPython scripts one object for reaching drive channels, project attachment folders, the
 * selection lists of the current wizard step, and the configurations of a multi-package project.
 * Every dependency comes in through the constructor. Project management, the command API, the CFR
 * API and the parameters dialog are Lazy, so each is created on its first use. File helpers copy a
 * file into a project folder, turn its path into one relative to the project file's directory, and
 * can write that path into a configuration item. Dispose drops most references, so every other
 * call must come before it.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.OperationWizard;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Views.MessageList;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging;
using DRAVEVIO.DS.DriveStartup.Python.Api.Interfaces;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.SelectionLists;
using DRAVEVIO.WizardEngine.Api.Steps;
using IronPython.Runtime;
using Unity;

namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
    public class DsPythonApi : IDsPythonApi, IDisposable
    {
        #region Class members

        protected IConfigurationManager m_configurationMngr;
        protected IPackageManagementService m_packageManagementService;
        /// <summary>
        /// Marker text set to "objectName" in the constructor;
        /// GetOrCreateAttachementDataBindingForFile uses it both to find existing attachment
        /// bindings and to build new binding names.
        /// </summary>
        private readonly string NAME_CONFIGURATION_PROPERTY;
        private readonly IDSLoggerManager _loggerManager;
        private Lazy<ActualParametersDialog> _actualParametersDialog;
        private Lazy<ICFRServicesPythonInterface> _cfrPythonApi;
        private IConfigurationItemFactory _configurationItemFactory;
        private IDriveConnectivityService _driveService;
        private Lazy<IDsCommandPythonApi> _dsCommandPythonApi;
        private IFileSystem _fileSystem;
        private IWizardMessageLogger _messageLogger;
        private INavigationService _navigationService;
        private IProjectPathProvider _pathProvider;
        private Lazy<IProjectManagementService> _projectManagement;
        private ISelectionListContainersManager selectionListContainersManager;
        private IUIService uiService;
        private IUnityContainer unityContainer;
        private IViewManager _viewManager;
        private Workspace workspace;

        #endregion

        /// <summary>
        /// Only stores the dependencies and sets the binding marker; no Lazy value is resolved
        /// here, so nothing of the project, commands or dialog is created yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DsPythonApi(Lazy<IDsCommandPythonApi> dsCommandPythonApi, Lazy<ActualParametersDialog> actualParametersDialog, Lazy<ICFRServicesPythonInterface> cfrPythonApi, IDriveConnectivityService driveConnectivityService, IFileSystem fileSystem, IProjectPathProvider pathProvider, Lazy<IProjectManagementService> projectManagement, IUIService uiService, IWizardMessageLogger messageLogger, Workspace workspace, INavigationService navigationService, ISelectionListContainersManager selectionListContainersManager, IViewManager viewManager, IConfigurationItemFactory configurationItemFactory, IPackageManagementService packageManagementService, IConfigurationManager configurationMngr, IUnityContainer unityContainer, IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
            _configurationItemFactory = configurationItemFactory;
            _viewManager = viewManager;
            _navigationService = navigationService;
            this.selectionListContainersManager = selectionListContainersManager;
            this.workspace = workspace;
            _messageLogger = messageLogger;
            _dsCommandPythonApi = dsCommandPythonApi;
            _actualParametersDialog = actualParametersDialog;
            _cfrPythonApi = cfrPythonApi;
            _driveService = driveConnectivityService;
            _fileSystem = fileSystem;
            _pathProvider = pathProvider;
            _projectManagement = projectManagement;
            this.uiService = uiService;
            m_packageManagementService = packageManagementService;
            m_configurationMngr = configurationMngr;
            this.unityContainer = unityContainer;
            NAME_CONFIGURATION_PROPERTY = "objectName";
        }

        /// <summary>
        /// Creates the step's attachments folder if needed, then hands the copy and binding work to
        /// AddFileToFolder, so the return value follows that method's rules.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string AddFileToAttachements(string filePath, string attachementDataBinding, IConfiguration configuration)
        {
            var attachmentsPath = GetAttachementsFolder();
            if (!_fileSystem.Directory.Exists(attachmentsPath))
                _fileSystem.Directory.CreateDirectory(attachmentsPath);

            return AddFileToFolder(filePath, attachementDataBinding, configuration, attachmentsPath);
        }

        /// <summary>
        /// Returns the stored path relative to the current project file's directory, or an empty
        /// string on failure, so callers test for empty rather than catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string AddFileToFolder(string filePath, string attachementDataBinding, IConfiguration configuration, string destinationFolder)
        {
            // A missing source file is only logged as a warning; the configuration is left
            // untouched.
            if (!_fileSystem.File.Exists(filePath))
            {
                _loggerManager.LogWarning(string.Format(Resources.Strings.AddFileToFolder, filePath));
                return string.Empty;
            }
            var fileName = _fileSystem.Path.GetFileName(filePath);
            var aux = _fileSystem.Path.Combine(destinationFolder, fileName);
            try
            {
                // The folder comparison is a string comparison that ignores case; when the source
                // already sits in the destination folder, no copy is made and the file is
                // referenced where it is.
                if (string.Compare(_fileSystem.Path.GetDirectoryName(filePath), destinationFolder, true) != 0)
                {
                    CopyFile(filePath, aux);
                }
            }
            catch (Exception)
            {
                // Any copy failure is swallowed and reported only through the empty result, before
                // the configuration is touched.
                return string.Empty;
            }
            // Needs a current project with a Location; reading it also creates the Lazy project
            // management service on first use.
            var basePath = _fileSystem.Path.GetDirectoryName(_projectManagement.Value.CurrentProject.Location);
            var relativeFolder = _fileSystem.GetRelativePath(basePath, destinationFolder);
            var result = _fileSystem.Path.Combine(relativeFolder, _fileSystem.Path.GetFileName(aux));
            // The binding is written only when both a binding name and a configuration are given;
            // otherwise the caller receives the path and stores it itself.
            if (!string.IsNullOrWhiteSpace(attachementDataBinding) && configuration != null)
            {
                // An existing item has its Value replaced in place; a binding not yet present is
                // added through Set with the same relative path.
                var configurationItem = (ConfigurationItem)configuration[attachementDataBinding];
                if (configurationItem != null)
                    configurationItem.Value = result;
                else configuration.Set(attachementDataBinding, result);
            }
            return result;
        }

        /// <summary>
        /// Same steps as AddFileToAttachements, but aimed at the step's MOR downloads folder, which
        /// is created first when absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string AddFileToMORDownloads(string filePath, string attachementDataBinding, IConfiguration configuration)
        {
            var downloadPath = GetMORDownloadsFolder();
            if (!_fileSystem.Directory.Exists(downloadPath))
                _fileSystem.Directory.CreateDirectory(downloadPath);
            return AddFileToFolder(filePath, attachementDataBinding, configuration, downloadPath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IList<string> BrowseChannels()
        {
            // Casts the drive service to IDeviceConnectivityService to read the connection state,
            // so the injected service must implement both interfaces; offline, the result is an
            // empty list rather than null.
            return !(this._driveService as IDeviceConnectivityService).IsConnectedToDevice ? new List<string>() : this._driveService.Channels.Select(ca => ca.ToBoardIdentifier()).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ConvertAbsoluteAttachmentsPathToRelative(string filePath)
        {
            try
            {
                // Every link in the chain may be null, and then the input comes back unchanged, as
                // it also does when the relative conversion throws.
                var folder = _projectManagement?.Value?.CurrentProject?.Location != null ? _fileSystem.Path.GetDirectoryName(_projectManagement.Value.CurrentProject.Location) : null;
                return folder != null ? _fileSystem.GetRelativePath(folder, filePath) : filePath;
            }
            catch
            {
                return filePath;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ConvertRelativeAttachmentsPathToAbsolute(string filePath)
        {
            try
            {
                // Inverse of the method above: resolves filePath against the project file's
                // directory, and returns the input as given when there is no project or the
                // conversion fails.
                var location = _projectManagement?.Value?.CurrentProject?.Location;
                return location != null ? FileExtensions.GetAbsolutePath(_fileSystem, _fileSystem.Path.GetDirectoryName(_projectManagement.Value.CurrentProject.Location), filePath) : filePath;
            }
            catch
            {
                return filePath;
            }
        }

        /// <summary>
        /// Maps a display name to its item Id in a selection list of the current step, answering an
        /// empty string at the first missing link.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ConvertSelectionListValue2Id(string selectionListId, string value)
        {
            if (string.IsNullOrWhiteSpace(selectionListId))
                return string.Empty;
            if (string.IsNullOrWhiteSpace(value))
                return string.Empty;
            if (_navigationService?.CurrentStep?.Configuration == null)
                return string.Empty;
            var stepId = _navigationService.CurrentStep.Configuration.Identyfier;
            if (!selectionListContainersManager.Contains(stepId))
                return string.Empty;
            var container = selectionListContainersManager.Get(stepId);
            if (!container.Contains(selectionListId))
                return string.Empty;
            var selectionList = container[selectionListId];
            if (selectionList?.Items == null || selectionList.Items.Count == 0)
                return string.Empty;
            // The name match is exact and case-sensitive, and the first matching item wins; a
            // match with a blank Id also gives an empty string.
            var e = selectionList.Items.Where(x => x.Name == value).FirstOrDefault();
            if (e != null && !string.IsNullOrWhiteSpace(e.Id))
                return e.Id;
            return string.Empty;
        }

        /// <summary>
        /// Lists the entries of a selection list in the current step, filtered by values already
        /// chosen in other lists, with each entry formatted by EnumValue.ToString from its Id and
        /// Name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> CreatePossibleValues(string selectionListId, IList<PythonTuple> listIdAndSelectedValue = null)
        {
            if (string.IsNullOrWhiteSpace(selectionListId))
            {
                return Enumerable.Empty<string>();
            }

            if (_navigationService == null || _navigationService.CurrentStep == null || _navigationService.CurrentStep.Configuration == null)
            {
                return Enumerable.Empty<string>();
            }

            var stepId = _navigationService.CurrentStep.Configuration.Identyfier;
            if (!selectionListContainersManager.Contains(stepId))
            {
                return Enumerable.Empty<string>();
            }

            ISelectionListContainer container = selectionListContainersManager.Get(stepId);
            if (!container.Contains(selectionListId))
            {
                return Enumerable.Empty<string>();
            }

            SelectionList list = container[selectionListId];
            if (list == null || list.Items == null || list.Items.Count == 0)
            {
                return Enumerable.Empty<string>();
            }

            // Maps a list id to the selected item id. A later tuple with the same list name
            // overwrites an earlier one; tuples not of length two, or with null parts, are skipped
            // silently.
            Dictionary<string, string> inputRestrictions = new Dictionary<string, string>();
            if (listIdAndSelectedValue != null)
            {
                foreach (PythonTuple item in listIdAndSelectedValue)
                {
                    if (item != null && item.Count == 2 && item[0] != null && item[1] != null)
                    {
                        string inputName = item[0].ToString().Trim();
                        string inputValue = item[1].ToString().Trim();
                        inputRestrictions[inputName] = inputValue;
                    }
                }
            }

            List<string> result = new List<string>();
            // Items are ordered by Id through AlphanumericComparer, so the output order does not
            // depend on the order in the list.
            foreach (var selectionListItem in list.Items.OrderBy(x => x.Id, AlphanumericComparer.Default))
            {
                // An item with no restrictions is always offered, and when no restrictions are
                // supplied at all, every item is offered unfiltered.
                if (selectionListItem.Restrictions.Count == 0 || inputRestrictions.Count == 0)
                {
                    result.Add(EnumValue.ToString(selectionListItem.Id, selectionListItem.Name));
                    continue;
                }

                // An item passes only if each of its restrictions names a supplied list and allows
                // the chosen id. For example, an item restricted to list "V" with ids {1,2} passes
                // for input ("V","2"), but fails for ("V","3") and for ("F","50"), where "V" was
                // never supplied.
                bool enumValueAllowed = true;
                foreach (RestrictionItem restriction in selectionListItem.Restrictions)
                {
                    if (!inputRestrictions.ContainsKey(restriction.ListId))
                    {
                        enumValueAllowed = false;
                        continue;
                    }

                    if (!restriction.Items.Any(x => x.Id == inputRestrictions[restriction.ListId]))
                    {
                        enumValueAllowed = false;
                    }
                }

                if (enumValueAllowed)
                {
                    result.Add(EnumValue.ToString(selectionListItem.Id, selectionListItem.Name));
                }
            }
            return result;
        }

        /// <summary>
        /// Builds entries from the connected device's channels in the order the service lists them,
        /// using the board identifier as the id and the channel name as the label; offline or
        /// without a drive service it returns an empty sequence.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> CreatePossibleValuesFromChannels()
        {
            if (_driveService == null || !(_driveService as IDeviceConnectivityService).IsConnectedToDevice)
            {
                return Enumerable.Empty<string>();
            }

            List<string> values = new List<string>();
            foreach (var channel in _driveService.Channels)
            {
                values.Add(EnumValue.ToString(channel.ToBoardIdentifier(), channel.Name));
            }
            return values;
        }

        /// <summary>
        /// Only drops references and does not dispose the services. The logger and the two m_
        /// fields are kept, while methods using a cleared field throw NullReferenceException
        /// afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            _driveService = null;
            _projectManagement = null;
            _configurationItemFactory = null;
            _actualParametersDialog = null;
            _dsCommandPythonApi = null;
            _pathProvider = null;
            _navigationService = null;
            _messageLogger = null;
            _viewManager = null;
            _cfrPythonApi = null;
            selectionListContainersManager = null;
            uiService = null;
            _fileSystem = null;
            unityContainer = null;
            workspace = null;
            // The finalizer below is empty, so suppressing it just skips the finalization queue
            // for this object.
            GC.SuppressFinalize(this);
        }

        ~DsPythonApi()
        {
        }

        /// <summary>
        /// The first command call resolves the Lazy command API; later calls reuse it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteCommand(string commandId, object args = null)
        {
            _dsCommandPythonApi.Value.ExecuteCommand(commandId, args);
        }

        /// <summary>
        /// A new DriveParameterLoader is built for each export, so no loader state carries over
        /// between calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExportParameters(string boardAddress, string outputPath)
        {
            var loader = new DriveParameterLoader(_driveService, boardAddress, outputPath, unityContainer, _loggerManager);
            loader.Load();
        }

        /// <summary>
        /// Hands out the shared CFR instance, creating it on the first call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICFRServicesPythonInterface FetchCfrPythonApi()
        {
            return _cfrPythonApi.Value;
        }

        /// <summary>
        /// The current step's configuration may be null when no step is active; it is passed to the
        /// path provider as is, together with the current project.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAttachementsFolder()
        {
            return _pathProvider.GetPackageAttachmentsDirectoryPath(_navigationService?.CurrentStep?.Configuration, _projectManagement.Value.CurrentProject);
        }

        /// <summary>
        /// This and the three getters below return an empty string when the device is offline or no
        /// channel has the given board identifier.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetChannelBoardPlatform(string boardAddress)
        {
            var channelInfo = FindChannelById(boardAddress);
            if (channelInfo == null)
            {
                return string.Empty;
            }
            return channelInfo.BoardPlatform.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetChannelBoardType(string boardAddress)
        {
            var channelInfo = FindChannelById(boardAddress);
            if (channelInfo == null)
            {
                return string.Empty;
            }
            return channelInfo.BoardType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetChannelDongleId(string boardAddress)
        {
            var channelInfo = FindChannelById(boardAddress);
            if (channelInfo == null)
            {
                return string.Empty;
            }
            return channelInfo.DongleId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetChannelName(string boardAddress)
        {
            var channelInfo = FindChannelById(boardAddress);
            if (channelInfo == null)
            {
                return string.Empty;
            }
            return channelInfo.Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICommand GetCommand(string commandId)
        {
            return _dsCommandPythonApi.Value.GetCommand(commandId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetMORDownloadsFolder()
        {
            return _pathProvider.GetMORDownloadsDirectoryPath(_navigationService?.CurrentStep?.Configuration, _projectManagement.Value.CurrentProject);
        }

        /// <summary>
        /// Returns the binding name of an attachment already stored for this file, or proposes a
        /// new free one; a new name is not added to the configuration, so it stays free until the
        /// caller stores a value under it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetOrCreateAttachementDataBindingForFile(string filePath, string stepId, IConfiguration configuration)
        {
            var fileName = _fileSystem.Path.GetFileName(filePath);
            // An existing binding is found by a name containing the marker and a value that ends
            // with the bare file name, which is a plain suffix test on the stored path.
            var configurationItem = configuration.FirstOrDefault(item => item.Name.Contains(NAME_CONFIGURATION_PROPERTY) && item.Value.EndsWith(fileName));
            if (configurationItem != null)
            {
                return configurationItem.Name;
            }

            // Indices start at 1 and rise until the formatted name is unused, so with bindings 1
            // and 2 taken, the name with index 3 is returned.
            var index = 1;
            var defaultDataBinding = string.Format(Resources.Strings.Attachment_Name_Format, stepId, NAME_CONFIGURATION_PROPERTY, index);
            while (configuration.Contains(defaultDataBinding))
            {
                index++;
                defaultDataBinding = string.Format(Resources.Strings.Attachment_Name_Format, stepId, NAME_CONFIGURATION_PROPERTY, index);
            }

            return defaultDataBinding;
        }

        /// <summary>
        /// Relies on the same cast as BrowseChannels, so the drive service must implement
        /// IDeviceConnectivityService.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsOnline()
        {
            return (_driveService as IDeviceConnectivityService).IsConnectedToDevice;
        }

        /// <summary>
        /// Enumerates every configuration each time it is called; the count is not cached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Multiproject_CountConfigurations()
        {
            return m_configurationMngr.GetAll().Count();
        }

        /// <summary>
        /// Each wrapper is disposed as soon as the consumer moves to the next item, so a script
        /// must not keep a yielded ConfigurationPyApi past that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<IConfigurationPyApi> Multiproject_EnumerateAllConfigurations()
        {
            IEnumerable<IConfiguration> configurationManager = m_configurationMngr.GetAll();
            foreach (var configuration in configurationManager)
            {
                var configurationPyApi = new ConfigurationPyApi(configuration);
                yield return configurationPyApi;
                configurationPyApi.Dispose();
            }
        }

        /// <summary>
        /// Yields, from every configuration other than the current one, each item whose name equals
        /// dataBinding exactly (ordinal, case-sensitive). The cast requires the yielded wrappers to
        /// also be sequences of ConfigurationItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ConfigurationItem> Multiproject_EnumerateConfigItemInOtherConfigurations(string dataBinding, IConfigurationPyApi currentConfig, IPackagePyApi currentPackage)
        {
            foreach (var configuration in Multiproject_EnumerateOtherConfigurations(currentConfig, currentPackage))
            {
                foreach (var item in (IEnumerable<ConfigurationItem>)configuration)
                {
                    if (string.Equals(item.Name, dataBinding))
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Projects the matching items of the method above to their values, lazily and in
        /// configuration order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> Multiproject_EnumerateDataBindingInOtherConfigurations(string dataBinding, IConfigurationPyApi currentConfig, IPackagePyApi currentPackage)
        {
            foreach (var item in Multiproject_EnumerateConfigItemInOtherConfigurations(dataBinding, currentConfig, currentPackage))
            {
                yield return item.Value;
            }
        }

        /// <summary>
        /// The current configuration is skipped by comparing Identyfier values, and the rest come
        /// from the same disposing iterator, with the same lifetime rule.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<IConfigurationPyApi> Multiproject_EnumerateOtherConfigurations(IConfigurationPyApi currentConfig, IPackagePyApi currentPackage)
        {
            foreach (var configuration in Multiproject_EnumerateAllConfigurations())
            {
                if (configuration.Identyfier != currentConfig.Identyfier)
                {
                    yield return configuration;
                }
            }
        }

        /// <summary>
        /// Flattens each root step's whole tree, keeps the steps whose Identyfier equals stepId,
        /// and wraps each one; the query is deferred, so every enumeration makes new wrappers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<IWizardStepPyApi> Multiproject_EnumerateStepInAllConfigurations(string stepId, IConfigurationPyApi currentConfig)
        {
            return _navigationService.RootSteps.SelectMany(DRAVEVIO.WizardEngine.Api.Steps.Extensions.StepDescendantsAndSelf)
                                               .Where(q => q.Identyfier == stepId)
                                               .Select(s => new WizardStepPyApi(s));
        }

        /// <summary>
        /// Like the method above, but also drops steps whose configuration has the same Identyfier
        /// as currentConfig; each matching step needs a non-null Configuration.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<IWizardStepPyApi> Multiproject_EnumerateStepInOtherConfigurations(string stepId, IConfigurationPyApi currentConfig)
        {
            return _navigationService.RootSteps.SelectMany(DRAVEVIO.WizardEngine.Api.Steps.Extensions.StepDescendantsAndSelf)
                                               .Where(q => q.Identyfier == stepId && q.Configuration.Identyfier != currentConfig.Identyfier)
                                               .Select(s => new WizardStepPyApi(s));
        }

        /// <summary>
        /// The package's own flag decides first; otherwise the project-level check applies, and
        /// without a current project the answer is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Multiproject_IsCfrPackagePresent(IConfigurationPyApi configHandler, IPackagePyApi package)
        {
            if (package.IsCommonFieldReport) { return true; }
            if (_projectManagement?.Value?.CurrentProject == null) { return false; }
            return _projectManagement.Value.CurrentProject.IsCommonFieldReport();
        }

        /// <summary>
        /// True only with two or more configurations; this and the single-package test are exact
        /// opposites.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Multiproject_IsMultipackageProject(IConfigurationPyApi configHandler, IPackagePyApi package)
        {
            return m_configurationMngr.GetAll().Count() > 1;
        }

        /// <summary>
        /// Zero configurations also count as a single-package project here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Multiproject_IsSinglepackageProject(IConfigurationPyApi configHandler, IPackagePyApi package)
        {
            return m_configurationMngr.GetAll().Count() <= 1;
        }

        /// <summary>
        /// The first refresh creates the Lazy dialog before refreshing it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshActualParametersDialog()
        {
            _actualParametersDialog.Value.RefreshData();
        }

        /// <summary>
        /// The message is logged before any UI check, so it is kept even when the window is missing
        /// or disposed; an empty message is ignored entirely.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowMessages(string message, bool isError)
        {
            if (string.IsNullOrEmpty(message))
                return;

            if (isError)
                _messageLogger.AddError(message);
            else _messageLogger.AddInformation(message);

            if (uiService?.BaseControl == null)
                return;

            if (uiService.BaseControl.IsDisposed)
                return;

            // The message list is replaced with a full snapshot through BeginInvokeOnGui; Single
            // throws inside that callback unless the workspace holds exactly one
            // MessageListDialog.
            uiService.BaseControl.BeginInvokeOnGui(c =>
                this.workspace.Views.OfType<MessageListDialog>().Single().Messages = this._messageLogger.Messages.ToArray());
        }

        /// <summary>
        /// Clears read-only on an existing target first, because File.Copy with overwrite refuses a
        /// read-only destination, then clears it again on the copy, which can carry the source's
        /// attributes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopyFile(string source, string destinationFile)
        {
            var destination = _fileSystem.FileInfo.FromFileName(destinationFile);
            if (destination.Exists)
                destination.IsReadOnly = false;
            _fileSystem.File.Copy(source, destinationFile, true);
            // A FileInfo made before the copy keeps its stale Exists state, so it is rebuilt when
            // the file did not exist then; otherwise setting IsReadOnly would act on the old
            // state.
            if (!destination.Exists)
                destination = _fileSystem.FileInfo.FromFileName(destinationFile);
            destination.IsReadOnly = false;
        }

        /// <summary>
        /// Returns null when offline or when no channel's board identifier equals boardAddress
        /// exactly; the first matching channel wins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IChannelInfo FindChannelById(string boardAddress)
        {
            if (!(_driveService as IDeviceConnectivityService).IsConnectedToDevice)
            {
                return null;
            }

            foreach (var item in _driveService.Channels)
            {
                if (string.Equals(boardAddress, item.ToBoardIdentifier()))
                {
                    return item;
                }
            }
            return null;
        }
    }
}
