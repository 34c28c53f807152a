/*
 * Manages one current project at a time: it creates, opens, saves to a Project object, renames and
 * unloads it, and tells the rest of the application through the shared event aggregator. The
 * project's state lives in four managers (configuration, selection lists, common board structure
 * containers and component scopes). Each manager is keyed per package by a group id built from the
 * package version and how many earlier packages share it. Opening runs OpenProject, LoadProject,
 * the overridable OnProjectLoading hook, and then CreateConfigurationItems, which restores every
 * package and publishes ProjectLoaded, or unloads and rethrows on failure. The dirty flag is set
 * by configuration changes and cleared when a ProjectSaved event arrives; the constructor
 * subscribes to these and Dispose unsubscribes.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.Model.Configuration;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Events;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.SelectionLists;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using DRAVEVIO.Model.Project;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Version = DRAVEVIO.DriveStartup.Versioning.Version;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// Represents basic project manager. Abstract class.
    /// </summary>
    public abstract class ProjectManager : IProjectManagementService, IDisposable
    {
        #region Constants

        /// <summary>
        /// Now supported project version.
        /// </summary>
        public const string CurrentFormatVersion = "4.0";

        #endregion Constants


        #region Fields



        /// <summary>
        /// Filesystem wrapper
        /// </summary>
        public static IFileSystem FileSystem = new FileSystem();

        /// <summary>
        /// Drive language translation source provider service.
        /// </summary>
        protected IDriveLanguageTranslationsProviderFactory m_driveLanguageTranslationsProviderFactory;

        /// <summary>
        /// Language service.
        /// </summary>
        protected IConfigpkgLanguageService m_configpkgLanguageService;

        /// <summary>
        /// Configpkg translation service.
        /// </summary>
        protected IConfigpkgTranslationService m_configpkgTranslationService;

        /// <summary>
        /// Logger manager.
        /// </summary>
        protected Utils.IDSLoggerManager m_loggerManager;

        /// <summary>
        /// IUIService instance reference.
        /// </summary>
        protected IUIService m_uiService;

        /// <summary>
        /// Common event aggregator
        /// </summary>
        protected IEventAggregator m_eventAggregator;

        #endregion Fields


        #region Properties

        /// <summary>
        /// Gets or sets the CBS containers manager.
        /// </summary>
        private ICommonBoardStructureContainersManager CbsContainersManager
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the package manager.
        /// </summary>
        private IPackageManagementService PackageManager
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Selection list manager.
        /// </summary>
        private ISelectionListContainersManager SelectionListManager
        {
            get;
            set;
        }

        /// <summary>
        /// Gets currently opened file.
        /// </summary>
        public string CurrentFile
        {
            get
            {
                // Null when no project is loaded, because CurrentProject is null then.
                return CurrentProject?.Location;
            }
        }

        /// <summary>
        /// Gets currently loaded packages.
        /// </summary>
        public IPackage[] CurrentPackages => CurrentProject?.PackagesInformations.Select(p => p.Package).ToArray() ?? new IPackage[0];

        /// <summary>
        /// Gets currently opened project information.
        /// </summary>
        public virtual ProjectInfo CurrentProject
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set to true by MarkProjectDirty and by any ConfigurationChanged event. In this class it
        /// goes back to false only in OnProjectSaved. Creating, loading or unloading a project does
        /// not reset it.
        /// </summary>
        private bool _isDirty = false;

        /// <summary>
        /// Gets a value indicating whether the current project has unsaved changes.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            private set
            {
                _isDirty = value;
            }
        }

        /// <summary>
        /// Gets a value indicating if project is present.
        /// </summary>
        public bool IsProjectPresent
        {
            get
            {
                return CurrentProject != null;
            }
        }

        /// <summary>
        /// May stay null; both places that notify it check for null first.
        /// </summary>
        private IRecentlyUsedService<ProjectInfo> _recentlyUsedProjectsService;

        /// <summary>
        /// Gets or sets recently used project service.
        /// </summary>
        public IRecentlyUsedService<ProjectInfo> RecentlyUsedProjectsService
        {
            get
            {
                return _recentlyUsedProjectsService;
            }
            set
            {
                _recentlyUsedProjectsService = value;
            }
        }

        /// <summary>
        /// Configuration instance.
        /// </summary>
        protected internal Configuration.IConfiguration Configuration
        {
            get;
            private set;
        }

        /// <summary>
        /// Package loader to use.
        /// </summary>
        protected IPackageLoader<IPackage, PackageInformation> PackageLoader
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets project loaded event.
        /// </summary>
        private ProjectLoadedEvent ProjectLoaded
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets project saved event.
        /// </summary>
        private ProjectSavedEvent ProjectSaved
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets project unloaded event.
        /// </summary>
        private ProjectUnloadedEvent ProjectUnloaded
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets component scope manager.
        /// </summary>
        protected DRAVEVIO.WizardEngine.Api.Steps.IComponentScopeManager<Steps.IWizardStep> ComponentScopeManager
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets configuration manager.
        /// </summary>
        protected IConfigurationManager ConfigurationManager
        {
            get;
            set;
        }
        #endregion Properties


        #region Constructors

        /// <summary>
        /// Protected constructor for basic project manager.
        /// </summary>
        /// <param name="configuration">Configuration to inject.</param>
        /// <param name="componentScopeManager">Component scope manager to use.</param>
        /// <param name="eventAggregator">global message bus</param>
        /// <param name="packageLoader">Package loader to use.</param>
        /// <param name="configurationManager">Configuration manager to use.</param>
        protected ProjectManager(Configuration.IConfiguration configuration, DRAVEVIO.WizardEngine.Api.Steps.IComponentScopeManager<Steps.IWizardStep> componentScopeManager,
            IEventAggregator eventAggregator,
            IPackageLoader<IPackage, PackageInformation> packageLoader, IConfigurationManager configurationManager,
            IPackageManagementService packageManager, IConfigpkgLanguageService configpkgLanguageService,
            IConfigpkgTranslationService configpkgTranslationService, IDriveLanguageTranslationsProviderFactory driveLanguageTranslationsProviderFactory,
            IUIService uiService, ISelectionListContainersManager selectionListContainersManager, ICommonBoardStructureContainersManager commonBoardStructureContainersManager, Utils.IDSLoggerManager loggerManager)
        {
            // The aggregator must be stored before the GetEvent calls below, which read it.
            m_eventAggregator = eventAggregator;
            m_loggerManager = loggerManager;

            this.CbsContainersManager = commonBoardStructureContainersManager;
            this.SelectionListManager = selectionListContainersManager;
            this.m_uiService = uiService;
            this.ComponentScopeManager = componentScopeManager;
            this.ConfigurationManager = configurationManager;
            this.PackageManager = packageManager;
            this.m_configpkgLanguageService = configpkgLanguageService;
            this.m_configpkgTranslationService = configpkgTranslationService;
            this.m_driveLanguageTranslationsProviderFactory = driveLanguageTranslationsProviderFactory;
            this.Configuration = configuration;
            this.PackageLoader = packageLoader;

            // Each event is fetched once and cached, so Subscribe in SubscribeEvents and
            // Unsubscribe in UnsubscribeEvents work on the same event instance.
            this.ProjectLoaded = m_eventAggregator.GetEvent<ProjectLoadedEvent>();
            this.ProjectUnloaded = m_eventAggregator.GetEvent<ProjectUnloadedEvent>();
            this.ProjectSaved = m_eventAggregator.GetEvent<ProjectSavedEvent>();

            // Must come last: SubscribeEvents reads ProjectSaved and Configuration, so both have
            // to be assigned already.
            this.SubscribeEvents();
        }

        #endregion Constructors


        #region Public functions

        /// <summary>
        /// Creates a new project.
        /// </summary>
        /// <param name="projInfo">Information of the project to create.</param>
        public void CreateNewProject(ProjectInfo projInfo)
        {
            // The previous project's configuration, lists, board structure, scopes and working
            // language source are discarded before the new info becomes current.
            this.ClearConfiguration();
            this.ClearSelectionLists();
            this.ClearCommonBoardStructure();
            this.ComponentScopeManager.Reset();
            this.m_configpkgLanguageService.ClearCurrentWorkingLanguageSource();

            this.CurrentProject = projInfo;
            // The loaded packages are not written back into the package informations here, unlike
            // in CreateConfigurationItems.
            this.PackageLoader.Load(projInfo.PackagesInformations.ToArray());

            // Depends on CurrentProject being assigned above, since it reads
            // CurrentProject.Location. It deletes any existing companion directory together with
            // its contents.
            this.PrepareProjectDirectory();

            // Writes the name into every configuration held by ConfigurationManager and into
            // CurrentProject.Name.
            this.SetName(projInfo.Name);

            // A new project publishes the same ProjectLoaded event that an opened project does.
            this.OnNewProjectCreated();
        }

        /// <summary>
        /// Performs dispose of object.
        /// </summary>
        /// <param name="disposing">Mark to check whether disposing now.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only managed references are released. The class has no finalizer, so a call with
            // false does nothing.
            if (disposing)
            {
                // Has to run before Configuration and ProjectSaved are set to null below, because
                // UnsubscribeEvents reads both.
                this.UnsubscribeEvents();

                // The configuration manager is the only dependency that is disposed. The others
                // are just released by clearing the reference.
                if (this.ConfigurationManager != null)
                {
                    this.ConfigurationManager.Dispose();
                    this.ConfigurationManager = null;
                }

                this.ComponentScopeManager = null;
                this.m_configpkgLanguageService = null;
                this.m_configpkgTranslationService = null;
                this.m_driveLanguageTranslationsProviderFactory = null;
                this.m_loggerManager = null;
                this.m_uiService = null;
                this.m_eventAggregator = null;
                this.CbsContainersManager = null;
                this.PackageManager = null;
                this.SelectionListManager = null;
                this.Configuration = null;
                this.PackageLoader = null;
                this.ProjectLoaded = null;
                this.ProjectUnloaded = null;
                this.ProjectSaved = null;
            }
        }

        /// <summary>
        /// Performs dispose of object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns current project in Project format.
        /// </summary>
        /// <returns>Returns a Project format project.</returns>
        public virtual Project GetProject()
        {
            // Requires a loaded project; CurrentProject is read without a null check.
            List<PackageInfo> packagesToSave = new List<PackageInfo>();

            var proj = new Project();

            // Packages are handled in list order, and that order decides the occurrence count used
            // in each group id.
            for (int i = 0; i < this.CurrentProject.PackagesInformations.Count; i++)
            {
                var pi = this.CurrentProject.PackagesInformations[i];

                // The group id is the package version plus how many earlier packages share that
                // version, built as the steps configurator builds the id of the package's scope and
                // configuration; it must match the id built in CreateConfigurationItems or saved
                // data will not be found on load.
                int count = this.CurrentProject.PackagesInformations.Take(i).Count(item => item.PackageVersion == pi.PackageVersion);

                // Example: packages with versions A, B, A give counts 0, 0 and 1. The third
                // package then gets BuildIdentyfier(A, 1), which is distinct from the first
                // package's BuildIdentyfier(A, 0).
                string stepsDefinitionGroupId = ConfigurationHelper.BuildIdentyfier(pi.PackageVersion, count);

                // Items named Constants.Action are left out of the saved configuration;
                // SetPackageInfoConfigurationItems skips them on load too.
                var pckgInfo = new PackageInfo
                {
                    StepsDefinitionVersion = pi.StepsDefinitionVersion,
                    PackageVersion = pi.PackageVersion,
                    IsPrimary = pi.IsPrimary,
                    Configuration = ConfigurationManager.GetConfiguration(stepsDefinitionGroupId).Where(ci => ci.Name != Constants.Action).Select(ConfigurationItemInfo.Create).ToArray(),
                    Identyfier = stepsDefinitionGroupId
                };

                // The object is added before its remaining members are set. Because the list holds
                // the reference, the later assignments still appear in the saved package.
                packagesToSave.Add(pckgInfo);

                var scope = ComponentScopeManager.Get(stepsDefinitionGroupId);

                // Only steps with a non-empty identifier are saved, since restoring looks steps up
                // by that name.
                pckgInfo.StepsState = GetStepsStateInfo(scope).ToArray();

                pckgInfo.Lists = SelectionListManager.Get(stepsDefinitionGroupId).ToArray();

                // An empty set of lists is saved as null; LoadSelectionLists returns early on
                // null, so both forms load to the same result.
                if (pckgInfo.Lists.Length == 0)
                {
                    pckgInfo.Lists = null;
                }

                pckgInfo.CommonBoardStructure = CbsContainersManager.Get(stepsDefinitionGroupId).ToCommonBoardStructureDTO();
            }

            proj.Packages = packagesToSave.ToArray();

            // The name comes from the injected base Configuration, not from the per-package
            // configurations.
            ConfigurationItem configurationItem = Configuration.FirstOrDefault(ci => ci.Name == ConfigurationItems.ProjectName);

            // Side effect: reading the project also updates CurrentProject.Name, falling back to
            // Constants.Unnamed when no name item exists.
            CurrentProject.Name = configurationItem != null ? configurationItem.Value : Constants.Unnamed;
            // The saved format is always CurrentFormatVersion, whatever version the project was
            // read with.
            proj.FormatVersion = ProjectManager.CurrentFormatVersion;

            return proj;
        }
        /// <summary>
        /// Marks a project as dirty.
        /// </summary>
        public void MarkProjectDirty()
        {
            IsDirty = true;
        }


        /// <summary>
        /// Opens a project.
        /// </summary>
        /// <param name="project">Project to open.</param>
        /// <param name="filename">New project location</param>
        public void OpenProject(Project project, string filename = null)
        {
            // The overridable factory lets derived managers supply their own ProjectInfo. A null
            // filename leaves Location null, so UpdateProjectName can only use the configured
            // name.
            var info = CreateProjectInfo();
            info.Location = filename;

            LoadProject(info, project);
        }

        /// <summary>
        /// Renames an active project.
        /// </summary>
        /// <param name="name">New project name.</param>
        public void SetName(string name)
        {
            // Every configuration gets the name, and the item's Owner is cleared so it is not
            // bound to any component. CurrentProject must be non-null for the assignment below.
            foreach (var element in ConfigurationManager.GetAll())
            {
                element.Set(ConfigurationItems.ProjectName, name);
                element[ConfigurationItems.ProjectName].Owner = null;
            }

            CurrentProject.Name = name;
        }

        /// <summary>
        /// Unloads a project.
        /// </summary>
        public void UnloadProject()
        {
            // Unlike CreateNewProject, this resets the working language source to its default
            // instead of clearing it, and it leaves the component scopes untouched.
            this.ClearConfiguration();
            this.ClearSelectionLists();
            this.ClearCommonBoardStructure();

            this.PackageLoader.Unload();
            this.m_configpkgLanguageService.ResetCurrentWorkingLanguageSourceToDefault();

            // Published before CurrentProject is cleared, so subscribers receive the project being
            // unloaded.
            this.OnProjectUnloaded();

            this.CurrentProject = null;
        }

        #endregion


        /// <summary>
        /// Loads pre-opened project.
        /// </summary>
        /// <param name="projectInfo">Project information object.</param>
        /// <param name="project">Project to load.</param>
        protected internal void LoadProject(ProjectInfo projectInfo, Project project)
        {
            // Logs the location together with the project's steps definition version and package
            // version.
            this.m_loggerManager.LogImportantInfo("Loading project {0}: Project Version: {1}, Packages: {2}", projectInfo.Location, project.StepsDefinitionVersion, project.PackageVersion);

            // Appends one PackageInformation per saved package to projectInfo and returns the same
            // object, so the current project holds those entries before the hook runs.
            this.CurrentProject = this.AddPackagesInformations(projectInfo, project, this.PackageManager);

            // When a derived class returns true, UnloadProject clears all state and publishes
            // ProjectUnloaded with the partly filled project, and nothing is restored.
            if (this.OnProjectLoading(project))
            {
                this.m_loggerManager.LogInformation("Project loading has been cancelled.");
                this.UnloadProject();
                return;
            }

            // Clearing comes after the hook, so state is only discarded for loads that go ahead.
            this.ClearConfiguration();
            this.ClearSelectionLists();
            this.ClearCommonBoardStructure();
            this.ComponentScopeManager.Reset();

            this.CreateConfigurationItems(project, projectInfo);
        }

        /// <summary>
        /// Assigns given state to given step.
        /// </summary>
        /// <param name="step">Step object.</param>
        /// <param name="state">Step state value.</param>
        protected virtual void AssignStepState(IWizardStep step, WizardStepState state)
        {
            // Overridable so derived managers can change how a restored state is applied.
            // RestoreStepsState calls it before running the step's Python methods.
            step.State = state;
        }

        /// <summary>
        /// Creates project information object.
        /// </summary>
        /// <returns>Returns a project information object.</returns>
        protected virtual ProjectInfo CreateProjectInfo()
        {
            return new ProjectInfo();
        }


        /// <summary>
        /// Performs action when project was created.
        /// </summary>
        protected virtual void OnNewProjectCreated()
        {
            // A new project publishes first and then updates the recently used list;
            // OnProjectLoaded does the same two steps in the opposite order.
            this.ProjectLoaded.Publish(this.CurrentProject);

            if (this.RecentlyUsedProjectsService != null)
            {
                this.RecentlyUsedProjectsService.NofifyItemUsed(this.CurrentProject);
            }
        }

        /// <summary>
        /// Performs actions when a project was loaded.
        /// </summary>
        protected virtual void OnProjectLoaded()
        {
            if (this.RecentlyUsedProjectsService != null)
            {
                this.RecentlyUsedProjectsService.NofifyItemUsed(this.CurrentProject);
            }

            ProjectLoaded.Publish(this.CurrentProject);
        }

        /// <summary>
        /// Performs action when project loading is existing.
        /// </summary>
        /// <param name="project">Project information object.</param>
        /// <returns>True when loading of the project is to be cancelled.</returns>
        protected virtual bool OnProjectLoading(Project project)
        {
            // The base class never cancels loading.
            return false;
        }

        /// <summary>
        /// Performs actions when a project was unloaded.
        /// </summary>
        protected virtual void OnProjectUnloaded()
        {
            // The null-conditional call avoids a NullReferenceException when ProjectUnloaded has
            // been set to null, as Dispose does.
            this.ProjectUnloaded?.Publish(this.CurrentProject);
        }

        /// <summary>
        /// Clears common board structure containers.
        /// </summary>
        private void ClearCommonBoardStructure()
        {
            CbsContainersManager.Clear();
        }

        /// <summary>
        /// Clears configurations.
        /// </summary>
        private void ClearConfiguration()
        {
            this.ConfigurationManager.Clear();
        }

        /// <summary>
        /// Clears selection list containers.
        /// </summary>
        private void ClearSelectionLists()
        {
            this.SelectionListManager.Clear();
        }

        /// <summary>
        /// Method that is called when configuration has been changed. Marks project dirty.
        /// </summary>
        /// <param name="c">Event arguments.</param>
        private void OnConfigurationChanged(ConfigurationChangedEventArgs c)
        {
            // Any configuration change marks the project dirty; the arguments are not inspected.
            IsDirty = true;
        }

        /// <summary>
        /// Method that is called when project has been saved.
        /// </summary>
        /// <param name="projectInfo">Saved project information.</param>
        private void OnProjectSaved(ProjectInfo projectInfo)
        {
            // The saved info replaces CurrentProject, so CurrentFile follows the location carried
            // by the event.
            IsDirty = false;
            CurrentProject = projectInfo;
        }

        /// <summary>
        /// Collects the name and state of each step with a non-empty identifier. Steps without one
        /// are skipped because they could not be looked up again when restoring.
        /// </summary>
        private List<WizardStepInfo> GetStepsStateInfo(IEnumerable<IWizardStep> steps)
        {
            List<WizardStepInfo> result = new List<WizardStepInfo>();
            foreach (var wizardStep in steps)
            {
                if (!string.IsNullOrEmpty(wizardStep.Identyfier))
                {
                    WizardStepInfo info = new WizardStepInfo
                    {
                        Name = wizardStep.Identyfier,
                        State = wizardStep.State,
                    };
                    result.Add(info);
                }
            }

            return result;
        }

        private void SubscribeEvents()
        {
            this.ProjectSaved.Subscribe(this.OnProjectSaved);

            this.Configuration.ConfigurationChanged += this.OnConfigurationChanged;
        }

        /// <summary>
        /// ProjectSaved is checked for null but Configuration is not, so Configuration must still
        /// be set when this runs.
        /// </summary>
        private void UnsubscribeEvents()
        {
            var projSaved = this.ProjectSaved;
            if (projSaved != null)
            {
                projSaved.Unsubscribe(this.OnProjectSaved);
            }

            this.Configuration.ConfigurationChanged -= this.OnConfigurationChanged;
        }

        /// <summary>
        /// True only for non-null settings that have at least one item.
        /// </summary>
        private bool HasBoardSettingItems(CbsBoardSettings settings)
        {
            return settings != null && settings.Items != null && settings.Items.Count > 0;
        }

        /// <summary>
        /// True only for a non-null list with at least one item.
        /// </summary>
        private bool HasListItems(SelectionList list)
        {
            return list != null && list.Items != null && list.Items.Count > 0;
        }

        /// <summary>
        /// Copies the saved board structure into the group's container as clones, so the saved data
        /// and the live container do not share objects. Lists or settings without items leave the
        /// container's current values in place. Version lists are appended rather than replaced.
        /// </summary>
        private void LoadCommonBoardStructure(string pid, PackageInfo pi)
        {
            if (pi.CommonBoardStructure == null)
            {
                return;
            }

            ICommonBoardStructureContainer cbsContainer = CbsContainersManager.Get(pid);

            cbsContainer.Identyfier = pi.Identyfier;

            if (HasListItems(pi.CommonBoardStructure.ProductCabinetList))
            {
                cbsContainer.ProductCabinetList = (SelectionList)pi.CommonBoardStructure.ProductCabinetList.Clone();
            }

            if (HasListItems(pi.CommonBoardStructure.BoardCabinetConfigList))
            {
                cbsContainer.BoardCabinetConfigList = (SelectionList)pi.CommonBoardStructure.BoardCabinetConfigList.Clone();
            }

            if (pi.CommonBoardStructure.VersionLists != null && pi.CommonBoardStructure.VersionLists.Count > 0)
            {
                cbsContainer.VersionLists.AddRange(pi.CommonBoardStructure.VersionLists.Select(item => (CbsVersionList)item.Clone()));
            }

            if (HasBoardSettingItems(pi.CommonBoardStructure.BoardSettings))
            {
                cbsContainer.BoardSettings = (CbsBoardSettings)pi.CommonBoardStructure.BoardSettings.Clone();
            }

            // The product cabinet and board cabinet config lists are also added, as separate
            // clones, to the same group's selection list container. They come after any lists
            // LoadSelectionLists added.
            ISelectionListContainer slContainer = SelectionListManager.Get(pid);

            if (HasListItems(pi.CommonBoardStructure.ProductCabinetList))
            {
                slContainer.Add((SelectionList)cbsContainer.ProductCabinetList.Clone());
            }

            if (HasListItems(pi.CommonBoardStructure.BoardCabinetConfigList))
            {
                slContainer.Add((SelectionList)cbsContainer.BoardCabinetConfigList.Clone());
            }
        }

        /// <summary>
        /// Clones every saved list into the group's selection list container and copies the saved
        /// identifier onto it. A null Lists, which GetProject writes for an empty set, adds
        /// nothing.
        /// </summary>
        private void LoadSelectionLists(string pid, PackageInfo pi)
        {
            if (pi.Lists == null)
            {
                return;
            }

            ISelectionListContainer slContainer = SelectionListManager.Get(pid);

            slContainer.Identyfier = pi.Identyfier;

            foreach (var list in pi.Lists)
            {
                slContainer.Add((SelectionList)list.Clone());
            }
        }

        /// <summary>
        /// Gives the group's configuration the saved identifier and adds every saved item except
        /// the one named Constants.Action.
        /// </summary>
        private void SetPackageInfoConfigurationItems(string st, PackageInfo pi)
        {
            ConfigurationItemInfo configurationItemInfo;

            var conf = ConfigurationManager.GetConfiguration(st);
            conf.Identyfier = pi.Identyfier;

            for (int j = 0; j < pi.Configuration.Length; j++)
            {
                configurationItemInfo = pi.Configuration[j];

                if (configurationItemInfo.Name == Constants.Action)
                {
                    continue;
                }

                SetConfigurationItemInfo(st, configurationItemInfo, conf);
            }
        }

        private void SetConfigurationItemInfo(string st, ConfigurationItemInfo configurationItemInfo, Configuration.IConfiguration conf)
        {
            // Status follows the Downloaded flag: true gives Downloaded and false gives
            // NotDownloaded.
            ConfigurationItem configItem = new ConfigurationItem(configurationItemInfo.Name, configurationItemInfo.Value)
            {
                Unit = configurationItemInfo.Unit,
                Downloaded = configurationItemInfo.Downloaded,
                ValueMeaning = configurationItemInfo.ValueMeaning,
                Status = configurationItemInfo.Downloaded ? ConfigurationItemStatus.Downloaded : ConfigurationItemStatus.NotDownloaded
            };

            // The value type is stored as a string. The text "Default" leaves the constructor's
            // value. Any other text is matched against the enum member names, and a name that
            // matches no member yields the enum's zero value through FirstOrDefault.
            if (configurationItemInfo.ValueType != ConfigurationItemValueType.Default.ToString())
            {
                configItem.ValueType = Enum.GetValues(typeof(ConfigurationItemValueType)).OfType<ConfigurationItemValueType>().FirstOrDefault(value => value.ToString() == configurationItemInfo.ValueType);
            }

            // The owner is found by name among the components of the group's scope, so that scope
            // must already contain the component.
            if (string.IsNullOrEmpty(configurationItemInfo.Owner) == false)
            {
                configItem.Owner = ComponentScopeManager.Get(st).GetComponent(configurationItemInfo.Owner);
            }

            conf.Add(configItem);
        }

        /// <summary>
        /// Restores saved step states for one group and skips steps whose saved state is None. A
        /// saved step that the scope cannot find throws; CreateConfigurationItems catches this,
        /// unloads and rethrows.
        /// </summary>
        private void RestoreStepsState(string st, PackageInfo pi)
        {
            var scope = ComponentScopeManager.Get(st);

            foreach (var stepInfo in pi.StepsState)
            {
                if (stepInfo.State == WizardStepState.None)
                {
                    continue;
                }

                this.m_loggerManager.LogInformation("Restoring state of step {0}.", stepInfo.Name);

                var step = scope.GetComponent(stepInfo.Name);

                if (step == null)
                {
                    throw new Exception(string.Format(Translator.Translate("Step {0} could not be found."), stepInfo.Name));
                }

                AssignStepState(step, stepInfo.State);

                // Runs after the configuration items for this group were added, so the Python
                // methods see the restored configuration.
                step.ExecutePythonMethodsRecursively();
            }
        }

        /// <summary>
        /// Each saved package is matched by version against the packages available in the current
        /// mode. If none matches, Package stays null until CreateConfigurationItems assigns the
        /// loaded package.
        /// </summary>
        private ProjectInfo AddPackagesInformations(ProjectInfo projectInfo, Project project, IPackageManagementService packageManager)
        {
            foreach (var pckg in project.Packages)
            {
                var pkg = packageManager.GetPackagesForCurrentMode().FirstOrDefault(p => p.Version == pckg.PackageVersion);

                projectInfo.PackagesInformations.Add(new PackageInformation()
                {
                    Identyfier = pckg.Identyfier,
                    PackageVersion = pckg.PackageVersion,
                    StepsDefinitionVersion = pckg.StepsDefinitionVersion,
                    IsPrimary = pckg.IsPrimary,
                    Package = pkg != null ? (IPackage)pkg.Clone() : null
                });
            }

            return projectInfo;
        }

        private void CreateConfigurationItems(Project project, ProjectInfo projectInfo)
        {
            try
            {
                m_configpkgLanguageService.ClearCurrentWorkingLanguageSource();

                // Loading here also replaces each informational package reference. First throws if
                // the loader returned no package for a version, and the catch below handles that.
                var currentPackages = this.PackageLoader.Load(projectInfo.PackagesInformations.ToArray());

                projectInfo.PackagesInformations.ForEach(information => information.Package = currentPackages.First(pck => pck.Version == information.PackageVersion));

                // Translations are cleared once, before the top-level steps of every package add theirs.
                this.m_configpkgTranslationService.ClearAllTranslations();

                for (int i = 0; i < project.Packages.Length; i += 1)
                {
                    PackageInfo pi;

                    pi = project.Packages[i];

                    var package = currentPackages.First(p => p.Version == pi.PackageVersion);

                    // The project's steps definition version must be compatible with the package's
                    // RequiredVersion, otherwise loading stops with
                    // InvalidProjectVersionException. This relies on StepsDefinition being a
                    // ConfigurationFile.
                    Version projectVersion = Version.FromString(pi.StepsDefinitionVersion);
                    Version requiredVersion = Version.FromString(((ConfigurationFile)package.StepsDefinition).RequiredVersion);

                    if (!projectVersion.IsCompatibleWith(requiredVersion))
                    {
                        throw new InvalidProjectVersionException(string.Format(Translator.Translate("Project version {0} is not compatible with the required version {1}."), projectVersion, requiredVersion));
                    }

                    // Same occurrence count rule as GetProject, so a package gets the group id it
                    // was saved under.
                    int count = project.Packages.Take(i).Count(item => item.PackageVersion == pi.PackageVersion);

                    string stepsDefinitionGroupId = ConfigurationHelper.BuildIdentyfier(pi.PackageVersion, count);

                    // The order matters: lists first, then board structure (which adds to the same
                    // selection list container), then configuration items, which step restoration
                    // depends on.
                    LoadSelectionLists(stepsDefinitionGroupId, pi);

                    LoadCommonBoardStructure(stepsDefinitionGroupId, pi);

                    SetPackageInfoConfigurationItems(stepsDefinitionGroupId, pi);

                    RestoreStepsState(stepsDefinitionGroupId, pi);

                    var scope = ComponentScopeManager.Get(stepsDefinitionGroupId);

                    // A group without a scope loads no translations.
                    if (scope == null)
                    {
                        continue;
                    }

                    foreach (var stepInfo in pi.StepsState)
                    {
                        if (stepInfo == null)
                        {
                            continue;
                        }

                        var step = scope.GetComponent(stepInfo.Name);

                        // Only top-level steps are passed on. LoadStepTranslations already
                        // recurses into substeps, so passing child steps as well would add their
                        // translations twice.
                        if (step == null || step.ParentStep != null)
                        {
                            continue;
                        }

                        LoadStepTranslations(step);
                    }
                }

                // Runs after every package is restored, so the name item read from Configuration
                // reflects the loaded data.
                this.UpdateProjectName(projectInfo);

                this.OnProjectLoaded();
            }
            catch (Exception ex)
            {
                this.m_loggerManager.LogErrorFormat("Failed to create configuration items: {0}. Project Version: {1}, Packages Count: {2}", ex, projectInfo.Location, project.StepsDefinitionVersion, project.PackageVersion);
                // Clears the partly restored state and publishes ProjectUnloaded; the bare throw
                // then passes the original exception on with its stack trace.
                UnloadProject();
                throw;
            }
        }

        /// <summary>
        /// Chooses the project name. When the file name differs from the configured one (ignoring
        /// case), the file name wins. Examples: configured "Pump" with a file named Line1 gives
        /// "Line1"; configured "line1" with file Line1 compares equal and keeps "line1"; no
        /// location with configured "Pump" gives "Pump"; if both are empty, nothing changes.
        /// </summary>
        private void UpdateProjectName(ProjectInfo projectInfo)
        {
            ConfigurationItem nameItem = this.Configuration?.FirstOrDefault(ci => ci.Name == ConfigurationItems.ProjectName);

            string configuredName = nameItem?.Value;
            // A null info or location becomes an empty string, giving an empty file name.
            string fileName = FileSystem.Path.GetFileNameWithoutExtension(projectInfo?.Location ?? string.Empty);

            if (string.IsNullOrEmpty(configuredName) && string.IsNullOrEmpty(fileName))
            {
                return;
            }

            if (!string.IsNullOrEmpty(fileName) && string.Compare(configuredName, fileName, true, CultureInfo.InvariantCulture) != 0)
            {
                SetName(fileName);
                return;
            }

            if (!string.IsNullOrEmpty(configuredName))
            {
                SetName(configuredName);
            }
        }

        /// <summary>
        /// Builds a directory beside the project file, named after the file with a "_files" suffix.
        /// For example, a location dir/Plant with any extension gives dir/Plant_files. This needs
        /// CurrentProject.Location to be set.
        /// </summary>
        private void PrepareProjectDirectory()
        {
            string fileName = FileSystem.Path.GetFileNameWithoutExtension(this.CurrentProject.Location);
            string directory = FileSystem.Path.Combine(FileSystem.Path.GetDirectoryName(this.CurrentProject.Location), fileName + "_files");

            RecreateDirectory(directory);
        }

        /// <summary>
        /// The existing directory is deleted recursively first, so files left from an earlier
        /// project with the same name are lost.
        /// </summary>
        private void RecreateDirectory(string path)
        {
            if (FileSystem.Directory.Exists(path))
            {
                FileSystem.Directory.Delete(path, true);
            }

            FileSystem.Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Depth first: a step's own components come before those of its substeps.
        /// </summary>
        private void LoadStepTranslations(IWizardStep step)
        {
            this.AddComponentTranslations(step);

            foreach (var subStep in step.SubSteps)
            {
                LoadStepTranslations(subStep);
            }
        }

        private void AddComponentTranslations(Api.IWizardComponent wizardComponent)
        {
            // Expects each component's Config to be an IComponentConfig whose
            // ConfigpkgTranslations is an IList of ITranslationEntry. It then recurses into child
            // components.
            this.m_configpkgTranslationService.AddTranslations((IList<ITranslationEntry>)((IComponentConfig)wizardComponent.Config).ConfigpkgTranslations);

            foreach (var component in wizardComponent.ChildComponents)
            {
                AddComponentTranslations(component);
            }
        }
    }
}
