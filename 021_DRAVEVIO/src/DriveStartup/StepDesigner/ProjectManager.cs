/*
 * Manages one step-definition file for the designer: loading it into a tree of wizard steps,
 * saving it back, tracking unsaved changes and reacting when the file changes on disk. Loading
 * runs through LoadProjectCore, which first clears earlier state with UnloadProject, then loads
 * and initializes the steps inside a progress dialog, registers their translations and registers
 * the steps with the navigation service. Saving and raw content writes stop the file watcher
 * before writing and restart it in a finally block, so the manager's own writes do not reach
 * OnFileChanged. The dirty flag is set by design-surface edits and by step register and unregister
 * events, and cleared after load, save, create and unload. The scope returned by
 * ReloadAutomaticallyIfFileChanges makes external changes reload without asking the user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Projects;
using DRAVEVIO.StepDesigner.Core.Projects;
using DRAVEVIO.WizardEngine.Api.Events;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.Steps;
using Autofac;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Utils.Encryption;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.Versioning;
using System.ComponentModel;
using System.IO.Abstractions;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Components.Multilanguage;
using DRAVEVIO.DriveStartup.Services;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.StepDesigner.Services;
using DRAVEVIO.Configuration;

namespace DRAVEVIO.DriveStartup.StepDesigner
{
    public class ProjectManager : IDesignerProjectManager, INotifyPropertyChanged, IProjectManagementService
    {
        /// <summary>
        /// Supplies the default definition file version for new projects; when it is null the
        /// version falls back to an empty string.
        /// </summary>
        private readonly IApplicationConfigurationProvider _applicationConfigurationProvider;

        protected IConfigpkgLanguageService m_configpkgLanguageService;

        protected IConfigpkgTranslationService m_configpkgTranslationService;

        protected IParametersSourceFactory m_parametersSourceFactory;

        private readonly IComponentContext _container;

        private readonly IEventAggregator _eventAggregator;

        private readonly FileEncryptionService _fileEncryptionService;

        private readonly IFileSystem _fileSystem;

        private readonly IFileWatcher _fileWatcher;

        private readonly IDSLoggerManager _loggerManager;

        private readonly INavigationServiceManager _navigationService;

        private readonly IRecentlyUsedService<string> _recentlyUsedService;

        private readonly IWziardStepsPersister _wizardStepsPersister;

        private readonly ProjectWatchingSubject _subject;

        /// <summary>
        /// Reads the version stored in a project file; on each load its result replaces
        /// FileVersion.
        /// </summary>
        private readonly DRAVEVIO.DriveStartup.Versioning.IVersioning _versioning = new XmlVersioning();

        private bool _isDirty;

        /// <summary>
        /// Becomes true once EnsureUIServicePresent has resolved _uiService, so the container is
        /// asked only once.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Backing field of CurrentFile; null or empty means no project is loaded, which is what
        /// IsProjectPresent tests.
        /// </summary>
        private string _currentFile;

        /// <summary>
        /// True while an AutoReloadScope is alive; OnFileChanged then reloads without showing the
        /// confirmation prompt.
        /// </summary>
        private bool _ignoreFileChangesFlag;

        /// <summary>
        /// Resolved lazily on the first file change rather than in the constructor.
        /// </summary>
        private IUIService _uiService;

        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProjectManager(IComponentContext context, INavigationServiceManager navigationServiceManager, IRecentlyUsedService<string> recentlyOpenedFilesService, CacheingDesignSurfaceManager ds, IEventAggregator eventAggregator, IWziardStepsPersister stepsPersister, IFileWatcher fileWatcher, ProjectWatchingSubject subject, IFileSystem fileSystem, IConfigpkgLanguageService configpkgLanguageService, IConfigpkgTranslationService configpkgTranslationService, IParametersSourceFactory parametersSourceFactory, FileEncryptionService fileEncryptionService, IApplicationConfigurationProvider applicationConfigurationProvider, IDSLoggerManager loggerManager)
        {
            this._loggerManager = loggerManager;
            this._applicationConfigurationProvider = applicationConfigurationProvider;
            this._fileEncryptionService = fileEncryptionService;
            this.FileVersion = applicationConfigurationProvider?.DefinitionFileDefaultVersion ?? "";
            this._container = context;
            this._recentlyUsedService = recentlyOpenedFilesService;
            this._eventAggregator = eventAggregator;
            this._wizardStepsPersister = stepsPersister;
            this._fileWatcher = fileWatcher;
            this._subject = subject;
            this._fileSystem = fileSystem;
            // The watcher is only subscribed here, not started; it starts watching when a file is
            // loaded or saved through UpdateNotifiersList.
            this._fileWatcher.Subscribe(this.OnFileChanged);           
            this._navigationService = navigationServiceManager;
            this.m_configpkgLanguageService = configpkgLanguageService;
            this.m_configpkgTranslationService = configpkgTranslationService;
            this.m_parametersSourceFactory = parametersSourceFactory;

            // Edits on the design surface and step registration changes on the navigation service
            // all mark the project dirty.
            ds.OnChange += DesignSurfaceOnChange;
            _navigationService.OnStepRegistered += NavigationServiceOnStepRegistered;
            _navigationService.OnStepUnregistered += NavigationServiceOnStepUnregistered;
        }

       public string CurrentFile
        {
            get
            {
                return this._currentFile;
            }

            private set
            {
                // Raises the event only on a real change; string.Equals treats null and empty as
                // different, so going from null to empty still raises it.
                if (!string.Equals(this._currentFile, value))
                {
                    this._currentFile = value;
                    OnPropertyChanged("CurrentFile");
                }
            }
        }

        public IPackage[] CurrentPackages
        {
            get
            {
               
                return null;
            }
        }
        public ProjectInfo CurrentProject
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public string FileVersion { get; set; }
        public bool IsDirty
        {
            set
            {
                // The comparison is taken before assigning, so PropertyChanged fires only when the
                // flag actually flips.
                bool raisePropertyChanged = this._isDirty != value;
                this._isDirty = value;
                if (raisePropertyChanged)
                {
                    OnPropertyChanged("IsDirty");
                }
            }
            get
            {
                return this._isDirty;
            }
        }

        public bool IsProjectPresent
        {
            get
            {
                return !string.IsNullOrEmpty(this.CurrentFile);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateNewProject(string filename)
        {
            // Resets to an empty, unsaved project: no current file, watcher stopped, default
            // version, no registered steps and a clean flag. Unlike UnloadProject it keeps
            // translations, the language source and the steps loader as they are.
            CurrentFile = string.Empty;
            StopNotifiers(_fileWatcher);
            this.FileVersion = _applicationConfigurationProvider?.DefinitionFileDefaultVersion ?? "";
            _navigationService.Clear();
            IsDirty = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateNewProject(ProjectInfo projInfo)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DRAVEVIO.DriveStartup.WizardEngine.Project GetProject()
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadProject(ProjectInfo projectInfo)
        {
            throw new NotSupportedException("Not supported for StepDesigner ProjectManager. Use LoadProject(string fileName) instead.");
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadProject(string fileName)
        {
            // Loading runs first because it sets CurrentFile; the watcher then starts on the new
            // file. If loading throws, this line is skipped and the watcher stays stopped.
            LoadProjectCore(fileName);
            UpdateNotifiersList(_fileWatcher);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MarkProjectDirty()
        {
            IsDirty = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenProject(DRAVEVIO.DriveStartup.WizardEngine.Project project)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenProject(DRAVEVIO.DriveStartup.WizardEngine.Project project, string filename = null)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDisposable ReloadAutomaticallyIfFileChanges()
        {
            // The scope sets the ignore flag when created and clears it on Dispose, so it is meant
            // to wrap code in a using block.
            return new AutoReloadScope(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveProject()
        {
            // Goes through SaveProjectAs, so watcher handling, signing, the recent-files update
            // and the saved event all apply to a plain save too.
            SaveProjectAs(this._currentFile);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveProjectAs(string filename)
        {
            ProjectInfo projectInfo = null;
            _loggerManager.LogInformation("Try to save step designer project to path: " + filename);
            // Stopped so that persisting the file does not trigger OnFileChanged on the manager's
            // own write.
            StopNotifiers(_fileWatcher);
            try
            {
                // Every save writes status "Alpha" together with the current FileVersion, which
                // was read from the file on load or taken from configuration.
                var settings = new DefinitionConfig { Status = "Alpha", Version = FileVersion };
                _wizardStepsPersister.Persist(filename, settings);
                SignAndEncryptFilesIfRequired(filename);
                // CurrentFile changes only after persisting and signing succeed, so a failed
                // save-as keeps the previous path.
                CurrentFile = filename;
            }
            catch (Exception exc)
            {
                _loggerManager.LogError(exc);
                throw;
            }
            finally
            {
                // Restarts watching on whatever path is current: the new one after success, the
                // old one after a failure.
                UpdateNotifiersList(_fileWatcher);
            }
            // Reached only when no exception escaped; the catch above logs and rethrows, so a
            // failed save leaves the dirty flag, recent list and saved event untouched.
            IsDirty = false;
            _recentlyUsedService.NofifyItemUsed(CurrentFile);
            projectInfo = new ProjectInfo() { Location = CurrentFile };
            _eventAggregator.GetEvent<ProjectSavedEvent>().Publish(projectInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFileContent(string content)
        {
            // Writes raw content to the current file with the same stop, write and restart pattern
            // as SaveProjectAs, but leaves the dirty flag alone and publishes no event.
            this._fileWatcher.Stop();
            try
            {
                this._wizardStepsPersister.Persist(this._currentFile, content);
                SignAndEncryptFilesIfRequired(this._currentFile);
            }
            finally
            {
                UpdateNotifiersList(this._fileWatcher);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetName(string name)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SignAndEncryptFilesIfRequired(string filename)
        {
            // When the setting is on, the file is signed in place (same source and destination
            // path) with the configured certificate, and the signed result is then encrypted.
            if (Properties.Settings.Default.SingFile)
            {
                SignedXMLLoader.SaveXmlFile(Properties.Settings.Default.CertificatePath, filename, filename);
                _fileEncryptionService.EncryptFile(filename);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnloadProject()
        {
            this._loggerManager.LogInformation("Unloading step designer project");
            // Clearing CurrentFile first means the StopNotifiers call and any later
            // UpdateNotifiersList leave the watcher stopped.
            this.CurrentFile = string.Empty;
            this.StopNotifiers(this._fileWatcher);
            this._navigationService.Clear();
            // Set after the navigation service is cleared, so the project ends up clean whatever
            // that clearing raised.
            this.IsDirty = false;
            this.m_configpkgTranslationService.ClearAllTranslations();
            this.m_configpkgLanguageService.SetCurrentWorkingLanguageSource(new StepDefinitionFileConfigpkgLanguagesSource());
            // Besides the navigation state, translations are dropped, a fresh language source is
            // set and the resolved steps loader is invalidated, so nothing from the previous file
            // carries into the next load.
            this._container.Resolve<IWizardStepsLoader>().Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged.Raise(this, new PropertyChangedEventArgs(propertyName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddJustForwardCommand(IWizardComponent c, IDriveLanguageTranslationsProvider e)
        {
            // Lets a top-level step fill drive-language translations from the provider built in
            // LoadProjectCore.
            c.FillDriveLanguageTranslations(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureUIServicePresent()
        {
            // Resolves the UI service once; later calls reuse the stored instance.
            if (!this._isInitialized)
            {
                this._uiService = this._container.Resolve<IUIService>();
                this._isInitialized = true;                
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadProjectCore(string projectPath)
        {
            this._loggerManager.LogInformation("Try to load ds project: {0}", projectPath);
            // Unloading first keeps steps, translations and the language source of the previous
            // file from mixing with the new one; CurrentFile is set afterwards because
            // UnloadProject empties it.
            UnloadProject();
            IsDirty = false;
            CurrentFile = projectPath;
            try
            {
                IEnumerable<IWizardStep> allSteps = null;
                // The loading work runs inside the progress dialog; allSteps is captured by the
                // delegate so the registration after it can use the same steps.
                this._container.Resolve<IUIService>().RunWithProgress(delegate (ProgressNotyfier not)
                {
                    not.Notify(string.Format(Translator.Translate("SI_PM_PROJECT_FILE"), _fileSystem.Path.GetFileName(CurrentFile)));
                    // FileVersion now reflects the file being loaded, and later saves write this
                    // value back.
                    FileVersion = (string)_versioning.GetVersion(CurrentFile);

                    var loader = _container.Resolve<IWizardStepsLoader>();
                    loader.Invalidate();
                    var localSteps = loader.LoadSteps(this.CurrentFile);

                    // Steps are collected through SubSteps, so nested steps are initialized and
                    // registered as well as the top-level ones.
                    allSteps = localSteps.Descendants(i => i.SubSteps);
                    not.Notify(Translator.Translate("SI_COMPONENT_INITILIZING"));

                    // Each step is initialized and given a package resolved from the container
                    // before loader.Connect is called.
                    foreach (var step in allSteps)
                    {
                        step.Initialize();
                        step.Package = _container.Resolve<IPackage>();
                    }
                    loader.Connect();

                    // Only top-level steps are passed here because RegisterStepTranslations
                    // recurses into sub-steps itself.
                    foreach (var localStep in localSteps)
                    {
                        RegisterStepTranslations(localStep);
                    }

                    // The translations provider is built from the custom parameters source and
                    // shared by all top-level steps.
                    var provider = new DriveLanguageTranslationsProvider((DRAVEVIO.DriveStartup.Parameters.IParameterSource)this.m_parametersSourceFactory.Get(KnownParameterSourceKeys.CustomParameters));
                    foreach (var localStep in localSteps)
                    {
                        AddJustForwardCommand(localStep, provider);
                    }
                });

                // Registration may raise OnStepRegistered, which marks the project dirty, so the
                // flag is cleared again after all steps are registered.
                this._navigationService.Clear();
                foreach (var registeredStep in allSteps)
                {
                    this._navigationService.Register(registeredStep);
                }
                this.m_configpkgLanguageService.ProjectChanged();
                IsDirty = false;
            }
            catch
            {
                // On any failure the partly loaded state is unloaded again and the exception
                // rethrown; the recent-files list is then not updated.
                UnloadProject();
                throw;
            }
            this._recentlyUsedService.NofifyItemUsed(CurrentFile);            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFileChanged(IFileWatcher watcher)
        {
            EnsureUIServicePresent();
            // Stopped so that the reload or save below does not call this handler again for the
            // manager's own activity.
            StopNotifiers(watcher);

            var mainForm = _container.Resolve<IShell>().MainForm;
            bool result = false;
            // Without the ignore flag the main form is activated and the user asked on the GUI
            // thread whether to reload; Yes sets result to true.
            if (!this._ignoreFileChangesFlag)
            {
                mainForm.InvokeOnGui(delegate (ScalableForm f)
                {
                    f.Activate();
                    result = _uiService.ConfirmWarning("SI_PM_PROJECT_FILE_CHANGED", "SI_PM_REALOAD_PROJECT", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.DialogResult.Yes);
                });
            }

            // Reloads when the user agreed or an AutoReloadScope is active; the reload runs on the
            // main form's thread, and a failure is logged and shown, not rethrown.
            if (result || this._ignoreFileChangesFlag)
            {
                mainForm.Invoke(new System.Action(delegate ()
                {
                    try
                    {
                        this.LoadProjectCore(this._currentFile);
                    }
                    catch (Exception ex)
                    {
                        _loggerManager.LogError(ex);
                        _uiService.ShowError("SI_PM_PROJECT_FILE_CHANGED_FAILED" + Environment.NewLine + ex.Message);                        
                    }
                }));
            }
            else
            {
                // When the user declines, the project in memory is written over the external
                // change.
                this.SaveProjectAs(this._currentFile);
            }

            // Restarts watching on the current file; after a failed reload LoadProjectCore has
            // emptied CurrentFile, so the watcher stays stopped.
            UpdateNotifiersList(watcher);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateNotifiersList(IFileWatcher watcher)
        {
            // With no current file nothing is watched and observers are not notified.
            if (!string.IsNullOrEmpty(this.CurrentFile))
            {
                // Watches the file for name and size changes only.
                watcher.Start(this.CurrentFile, NotifyFilters.FileName | NotifyFilters.Size);
                // The path is set before Notify so observers read the file now being watched.
                this._subject.FilePath = this.CurrentFile;
                this._subject.Notify();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopNotifiers(IFileWatcher watcher)
        {
            watcher.Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterStepTranslations(IWizardStep step)
        {
            // Registers the component tree of this step, then repeats for each sub-step, so the
            // whole step tree is covered depth first.
            this.TraverseTreeToRegisterTranslations(step);
            foreach (var subStep in step.SubSteps)
            {
                this.RegisterStepTranslations(subStep);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TraverseTreeToRegisterTranslations(IWizardComponent c)
        {
            // The component's Config must be an IComponentConfig; any other type makes the cast
            // throw InvalidCastException and stops the load.
            this.m_configpkgTranslationService.AddTranslations(((IComponentConfig)c.Config).ConfigpkgTranslations);
            foreach (var current in c.ChildComponents)
            {
                this.TraverseTreeToRegisterTranslations(current);
            }
        }

        private class AutoReloadScope : IDisposable
        {
            /// <summary>
            /// Holds the manager whose flag this scope set, so Dispose can clear the same flag.
            /// </summary>
            private object _tmp;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public AutoReloadScope(ProjectManager c)
            {
                c._ignoreFileChangesFlag = true;
                _tmp = c;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                ((ProjectManager)_tmp)._ignoreFileChangesFlag = false;
                _tmp = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DesignSurfaceOnChange(object sender, EventArgs e)
        {
            // Any change on the design surface marks the project unsaved.
            this.IsDirty = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavigationServiceOnStepRegistered(IWizardStep step)
        {
            // Adding a step to navigation marks the project unsaved, including the registrations
            // made during a load, which LoadProjectCore clears afterwards.
            this.IsDirty = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavigationServiceOnStepUnregistered(IWizardStep step)
        {
            // Removing a step from navigation also marks the project unsaved.
            this.IsDirty = true;
        }
    }
}
