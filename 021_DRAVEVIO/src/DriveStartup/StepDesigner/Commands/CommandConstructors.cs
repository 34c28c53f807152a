/*
 * Gives each step designer command its services. Every constructor passes the command's
 * StepDesignerCommands id and the logger manager to the base command, does not store the logger
 * manager itself, and keeps the rest in readonly fields or get-only properties. Four commands also
 * subscribe to change events and set their state once at construction: SaveStepDefinitionCommand
 * and SetDefinitionFileVersionCommand follow the project manager, CompareStepDefinitionCommand
 * follows the designer context, and TestStepDefinitionCommand follows both the project manager and
 * step changes. Each subscription lets the service it listens to reach the command until the
 * handler is detached.
 */
using System.ComponentModel;
using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.Controls.Api;
using DRAVEVIO.DriveStartup.StepDesigner.Api;
using DRAVEVIO.DriveStartup.StepDesigner.Editors;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Encryption;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging;
using DRAVEVIO.ParameterComparer;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Validation;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;

// The fields and constructors of the designer's commands, written from what their Execute and
// handlers read; each command takes its id from StepDesignerCommands.
namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class NewStepDefinitionCommand
    {
        private readonly IDesignerProjectManager projectManager;
        private readonly INavigationService navigationService;
        private readonly IEventAggregator eventAggregator;
        private readonly IUIService uiService;

        /// <summary>
        /// Stores its four services and subscribes to none of them, so no service holds a handler
        /// on this command.
        /// </summary>
        public NewStepDefinitionCommand(IDesignerProjectManager projectManager, INavigationService navigationService, IEventAggregator eventAggregator, IUIService uiService, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.NewStepDefinition, loggerManager)
        {
            this.projectManager = projectManager;
            this.navigationService = navigationService;
            this.eventAggregator = eventAggregator;
            this.uiService = uiService;
        }
    }

    public partial class OpenStepDefinitionCommand
    {
        private readonly IDesignerProjectManager projectManager;
        private readonly INavigationService navigationService;
        // The loaded project's steps are the navigation service's root steps.
        private readonly INavigationService loadedProject;
        private readonly IUIService uiService;

        public OpenStepDefinitionCommand(IDesignerProjectManager projectManager, INavigationService navigationService, IUIService uiService, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.OpenStepDefinition, loggerManager)
        {
            this.projectManager = projectManager;
            this.navigationService = navigationService;
            // loadedProject and navigationService refer to the one object passed in, so supplying
            // a different navigation service changes both fields.
            loadedProject = navigationService;
            this.uiService = uiService;
        }
    }

    public partial class SaveStepDefinitionAsCommand
    {
        /// <summary>
        /// Holds the constructor's validator argument, under this field name.
        /// </summary>
        private readonly ISaveStepDefinitionValidationStrategy StepDefinitionHelper;
        private readonly INavigationService loadedProject;
        private readonly IStepDefinitionFileHelper fileHelper;
        private readonly IUIService uiService;
        private readonly IFileSystem fileSystem;
        private readonly IDesignerProjectManager designerProjectManager;

        /// <summary>
        /// Subscribes to nothing, so no service reaches this command through an event.
        /// </summary>
        public SaveStepDefinitionAsCommand(ISaveStepDefinitionValidationStrategy validator, INavigationService navigationService, IStepDefinitionFileHelper fileHelper, IUIService uiService,
            IFileSystem fileSystem, IDesignerProjectManager designerProjectManager, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.SaveStepDefinitionAs, loggerManager)
        {
            StepDefinitionHelper = validator;
            // The navigation service is kept under the name loadedProject, as in
            // OpenStepDefinitionCommand.
            loadedProject = navigationService;
            this.fileHelper = fileHelper;
            this.uiService = uiService;
            this.fileSystem = fileSystem;
            this.designerProjectManager = designerProjectManager;
        }
    }

    public partial class SaveStepDefinitionCommand
    {
        private readonly IDesignerProjectManager projManager;
        private readonly ISaveStepDefinitionValidationStrategy _validator;
        /// <summary>
        /// The navigation service, kept here as the provider of root steps.
        /// </summary>
        private readonly INavigationService _rootStepsProvider;
        private readonly IStepDefinitionFileHelper _stepDefinitionFileHelper;
        private readonly IUIService _uiService;
        private readonly IFileSystem _fileSystem;

        public SaveStepDefinitionCommand(IDesignerProjectManager projManager, ISaveStepDefinitionValidationStrategy validator, INavigationService rootStepsProvider, IStepDefinitionFileHelper stepDefinitionFileHelper,
            IUIService uiService, IFileSystem fileSystem, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.SaveStepDefinition, loggerManager)
        {
            this.projManager = projManager;
            _validator = validator;
            _rootStepsProvider = rootStepsProvider;
            _stepDefinitionFileHelper = stepDefinitionFileHelper;
            _uiService = uiService;
            _fileSystem = fileSystem;
            // Enabled while a file is open (OnProjPropertyChanged); Dispose detaches the handler.
            CanExecute = !string.IsNullOrEmpty(projManager.CurrentFile);
            // Attached after the first CanExecute is set. A null CurrentFile starts the command
            // disabled, any non-empty path starts it enabled, and later changes arrive through
            // OnProjPropertyChanged.
            projManager.PropertyChanged += OnProjPropertyChanged;
        }
    }

    public partial class SetDefinitionFileVersionCommand
    {
        private readonly IDesignerProjectManager m_projectManager;

        /// <summary>
        /// Takes only the project manager; after construction, its updates come through
        /// CurrentFile_PropertyChanged.
        /// </summary>
        public SetDefinitionFileVersionCommand(IDesignerProjectManager projectManager, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.SetDefinitionFileVersionCommand, loggerManager)
        {
            m_projectManager = projectManager;
            // Subscribes first and then calls SetEnabled once, so the command has a state from
            // construction on instead of waiting for the first PropertyChanged.
            m_projectManager.PropertyChanged += CurrentFile_PropertyChanged;
            SetEnabled();
        }
    }

    public partial class SignFileCommand
    {
        private readonly IDesignerProjectManager m_projectManager;

        public SignFileCommand(IDesignerProjectManager projectManager, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.SignFileCommand, loggerManager)
        {
            // Keeps only the project manager and, unlike SetDefinitionFileVersionCommand with the
            // same service, subscribes to nothing.
            m_projectManager = projectManager;
        }
    }

    public partial class SetAutomaticSigningOnSaveCommand
    {
        private readonly IUIService m_uiService;
        private readonly IEncryptionService m_encryptionService;

        public SetAutomaticSigningOnSaveCommand(IUIService uiService, IEncryptionService encryptionService, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.SetAutomaticSigningOnSaveCommand, loggerManager)
        {
            m_uiService = uiService;
            m_encryptionService = encryptionService;
        }
    }

    public partial class EncryptFileCommand
    {
        /// <summary>
        /// A concrete FileEncryptionService, not an interface, so whatever builds this command must
        /// be able to create or supply that class.
        /// </summary>
        private readonly FileEncryptionService m_fileEncryptionService;

        /// <summary>
        /// A get-only auto property, so it can be set only in the constructor, like the readonly
        /// fields.
        /// </summary>
        private IUIService UIService { get; }

        public EncryptFileCommand(FileEncryptionService fileEncryptionService, IUIService uiService, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.EncryptFile, loggerManager)
        {
            m_fileEncryptionService = fileEncryptionService;
            UIService = uiService;
        }
    }

    public partial class ImportTranslationsCommand
    {
        /// <summary>
        /// One form instance is injected with the command; because the field is readonly, the same
        /// object serves the command's whole life.
        /// </summary>
        private readonly ImportConfigpkgTranslationForm m_importTranslationsForm;

        public ImportTranslationsCommand(ImportConfigpkgTranslationForm importTranslationsForm, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.ImportTranslations, loggerManager)
        {
            m_importTranslationsForm = importTranslationsForm;
        }
    }

    public partial class OpenUserManualCommand
    {
        /// <summary>
        /// Holds the help service under the name PDFManual.
        /// </summary>
        private readonly IHelpService PDFManual;

        public OpenUserManualCommand(IHelpService helpService, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.OpenManual, loggerManager)
        {
            PDFManual = helpService;
        }
    }

    public partial class CompareStepDefinitionCommand
    {
        private readonly IModuleCatalog m_moduleCatalog;
        private readonly IProjectManagementService projectManagementService;
        private readonly INavigationService navigationService;
        private readonly IParameterComparerLauncher _parameterComparerLauncher;

        private StepDesignerContext StepDesignerContext { get; }

        private IUIService UIService { get; }

        public CompareStepDefinitionCommand(IModuleCatalog moduleCatalog, IProjectManagementService projectManagementService, INavigationService navigationService, StepDesignerContext stepDesignerContext,
            IParameterComparerLauncher parameterComparerLauncher, IUIService uiService, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.CompareStepDefinitionCommand, loggerManager)
        {
            // The module catalog, project management service, navigation service and comparer
            // launcher are only stored; the constructor subscribes only to the designer context.
            m_moduleCatalog = moduleCatalog;
            this.projectManagementService = projectManagementService;
            this.navigationService = navigationService;
            // Assigned before the subscription below, which reads this property; if it were moved
            // after that line, the subscription would throw a NullReferenceException.
            StepDesignerContext = stepDesignerContext;
            _parameterComparerLauncher = parameterComparerLauncher;
            UIService = uiService;
            // Enabled while a project is open and a parameter source is chosen (OnContextChanged).
            StepDesignerContext.PropertyChanged += OnContextChanged;
            // Runs the handler once by hand so the enabled state is set now; a null property name
            // is the usual PropertyChangedEventArgs sign that every property may have changed.
            OnContextChanged(this, new PropertyChangedEventArgs(null));
        }
    }

    public partial class TestStepDefinitionCommand
    {
        private readonly IDesignerProjectManager projectManager;
        private readonly IStepDefinitionFileHelper stepDefinitionFileHelper;
        private readonly IUIService uiService;
        private readonly IModuleCatalog moduleCatalog;
        private readonly IFileSystem fileSystem;
        private readonly IDriveStartupLauncher driveStartupLauncher;
        private readonly INavigationService navigationService;
        private readonly IOpenFileDialogViewFactory openFileDialogViewFactory;
        private readonly IDriveStartupPackageReader packageReader;

        /// <summary>
        /// Takes nine services, more than any other command in this file.
        /// </summary>
        public TestStepDefinitionCommand(IDesignerProjectManager projectManager, IStepDefinitionFileHelper stepDefinitionFileHelper, IUIService uiService, IModuleCatalog moduleCatalog, IFileSystem fileSystem,
            IDriveStartupLauncher driveStartupLauncher, INavigationService navigationService, IOpenFileDialogViewFactory openFileDialogViewFactory, IDriveStartupPackageReader packageReader, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.TestStepDefinitionCommand, loggerManager)
        {
            this.projectManager = projectManager;
            this.stepDefinitionFileHelper = stepDefinitionFileHelper;
            this.uiService = uiService;
            this.moduleCatalog = moduleCatalog;
            this.fileSystem = fileSystem;
            this.driveStartupLauncher = driveStartupLauncher;
            this.navigationService = navigationService;
            this.openFileDialogViewFactory = openFileDialogViewFactory;
            this.packageReader = packageReader;
            // Listens to two sources: property changes of the project manager and step changes of
            // the navigation service. From here on both services hold a handler on this command.
            projectManager.PropertyChanged += OnProjectManagerPropertyChanged;
            navigationService.StepChanged += OnCurrentStepChanged;
            // Sets the first state at once, so it does not wait for either event to fire.
            UpdateCanExecute();
        }
    }
}
