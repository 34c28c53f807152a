/*
 * Saves the XML open in the step designer's editor. It first validates the editor text against the
 * step definition schema, then parses it into wizard steps and runs the save validation strategy.
 * It then serializes the steps again in release status, using the version taken from the current
 * file. The normalized text replaces the editor content and the project manager's file content,
 * and the project is reloaded from CurrentFile. CanExecute follows whether a current file is set,
 * updated from the project manager's PropertyChanged event until Dispose detaches the handler.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.StepDesigner.Controls;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Versioning;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Projects;
using DRAVEVIO.StepDesigner.Core.Api.Validation;
using DRAVEVIO.WizardEngine.Api.Steps;
using System;
using System.ComponentModel;
using System.IO.Abstractions;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public class SaveXMLCommand : Command
    {
        public SaveXMLCommand(IDesignerProjectManager designerProjectManager, IStepDefinitionSchemaValidator stepDefinitionSchemaValidator, ServiceFactory<IUIService> uiService,
            ISaveStepDefinitionValidationStrategy saveStepDefinitionValidationStrategy, IVersioning versioning, IWizardStepsLoader wizardStepsLoader, IWziardStepsPersister wziardStepsPersister, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.SaveXMLCommand, loggerManager)
        {
            _designerProjectManager = designerProjectManager;
            _stepDefinitionSchemaValidator = stepDefinitionSchemaValidator;
            _uiService = uiService;
            _saveStepDefinitionValidationStrategy = saveStepDefinitionValidationStrategy;
            _versioning = versioning;
            _wizardStepsLoader = wizardStepsLoader;
            _wziardStepsPersister = wziardStepsPersister;
            // Enabled while a file is open (see IsAnyProjectIsOpened); Dispose detaches the handler.
            CanExecute = !string.IsNullOrEmpty(_designerProjectManager.CurrentFile);
            _designerProjectManager.PropertyChanged += IsAnyProjectIsOpened;
        }

        private readonly IDesignerProjectManager _designerProjectManager;
        private readonly IStepDefinitionSchemaValidator _stepDefinitionSchemaValidator;
        private readonly ServiceFactory<IUIService> _uiService;
        private readonly ISaveStepDefinitionValidationStrategy _saveStepDefinitionValidationStrategy;
        private readonly IVersioning _versioning;
        private readonly IWizardStepsLoader _wizardStepsLoader;
        private readonly IWziardStepsPersister _wziardStepsPersister;

        /// <summary>
        /// This must be assigned by the hosting view. While it is null, Execute only logs usage and
        /// returns.
        /// </summary>
        public Controls.XmlFileEditorControl.IXmlFileEditorView Editor { get; set; }

        public override void Execute(object parameter)
        {
            LogUsage(parameter);

            if (Editor == null)
                return;

            try
            {
                // Schema validation runs on the raw editor text before any parsing. If it throws,
                // nothing below runs and the catch reports the message.
                _stepDefinitionSchemaValidator.ValidateContentAgainstSchemaString(Editor.GetContent());

                // The version is read from CurrentFile before the project content is replaced, so
                // the rewritten definition carries that version.
                string version = _versioning.GetVersion(_designerProjectManager.CurrentFile);

                var wizardSteps = _wizardStepsLoader.LoadStepsFromContent(Editor.GetContent());

                if (!_saveStepDefinitionValidationStrategy.Validate(wizardSteps))
                    return;

                // Every save sets Status to ReleaseMode, whatever status the loaded content had.
                string stringStr = _wziardStepsPersister.PersistToString(wizardSteps, new DefinitionConfig() { Status = DefinitionConfig.ReleaseMode, Version = version });

                Editor.DisplayContent(stringStr);

                // GetContent now returns the persisted text shown on the previous line, not what
                // the user typed. That normalized form is what the project manager receives before
                // reloading CurrentFile.
                _designerProjectManager.SetFileContent(Editor.GetContent());
                _designerProjectManager.LoadProject(_designerProjectManager.CurrentFile);
            }
            catch (Exception e)
            {
                m_loggerManager.LogError(e);

                string message = string.Format(Translator.Translate("Error_SaveStepDefinition"), e.Message);

                _uiService.Invoke().ShowError(message);
            }
        }        

        /// <summary>
        /// An event subscription keeps a reference to this command. Removing the handler stops the
        /// project manager from holding it or toggling CanExecute after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            _designerProjectManager.PropertyChanged -= IsAnyProjectIsOpened;
        }

        /// <summary>
        /// Only notifications named "CurrentFile" change CanExecute, so this literal must match the
        /// property name the project manager raises.
        /// </summary>
        void IsAnyProjectIsOpened(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("CurrentFile"))
            {
                CanExecute = !string.IsNullOrEmpty(_designerProjectManager.CurrentFile);
            }
        }
    }
}
