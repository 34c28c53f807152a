/*
 * Exports the step tree currently in the designer as a wizard component file. Execute takes a
 * snapshot of the navigation service's root steps and passes it to the save validation strategy.
 * It can then ask the user for an optional resource file and reads that file's text through
 * UserResourceFileName. It converts the steps and that text into a WizardConfiguration, and only
 * then asks where to save it. The configuration provider writes the result. Any exception in this
 * path is logged and shown to the user through a translated error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.StepDesigner.Controls;
using DRAVEVIO.DriveStartup.StepDesigner.CustomWizard.Interface;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api.Validation;
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using System.IO.Abstractions;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public class SaveXMLAsWizardComponent : Command
    {
        /// <summary>
        /// The base constructor receives this command's identifier from StepDesignerCommands and
        /// the logger manager that the catch blocks log through.
        /// </summary>
        public SaveXMLAsWizardComponent(ICustomWizardConverter customWizardConverter, IFileSystem fileSystem, INavigationService navigationService, ServiceFactory<IUIService> uiService,
            ISaveStepDefinitionValidationStrategy saveStepDefinitionValidationStrategy, IWizardConfigurationProvider wizardConfigurationProvider, IDSLoggerManager loggerManager)
            : base(StepDesignerCommands.SaveXMLAsWizardComponent, loggerManager)
        {
            _customWizardConverter = customWizardConverter;
            _fileSystem = fileSystem;
            _navigationService = navigationService;
            _uiService = uiService;
            _saveStepDefinitionValidationStrategy = saveStepDefinitionValidationStrategy;
            _wizardConfigurationProvider = wizardConfigurationProvider;
        }

        readonly private ICustomWizardConverter _customWizardConverter;
        private readonly IFileSystem _fileSystem;
        readonly private INavigationService _navigationService;
        /// <summary>
        /// This holds a factory, not a service instance. Each use calls Invoke to obtain the UI
        /// service at that moment.
        /// </summary>
        readonly private ServiceFactory<IUIService> _uiService;
        readonly private ISaveStepDefinitionValidationStrategy _saveStepDefinitionValidationStrategy;
        readonly private IWizardConfigurationProvider _wizardConfigurationProvider;

        public Controls.XmlFileEditorControl.IXmlFileEditorView Editor { get; set; }

        public override void Execute(object parameter)
        {
            LogUsage(parameter);

            try
            {
                // ToList copies the root steps once, so validation and conversion both work on the
                // same collection.
                ICollection<IWizardStep> wizardSteps = _navigationService.RootSteps.ToList();

                string WizardComponentFilePath;

                // If validation fails, this method returns without converting, prompting or saving
                // anything.
                if (!_saveStepDefinitionValidationStrategy.Validate(wizardSteps))
                    return;

                // Despite the variable name, this holds the text read from the chosen resource
                // file, or an empty string. That value is the second argument to Convert.
                WizardComponentFilePath = UserResourceFileName();

                WizardConfiguration wizardComponent = _customWizardConverter.Convert(wizardSteps, WizardComponentFilePath);

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = Settings.Default.StepDefinitionFileFilterWC;

                // Conversion has already run at this point. Cancelling the dialog discards its
                // result and writes nothing.
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    return;

                var filePath = saveFileDialog.FileName;

                _wizardConfigurationProvider.Save(filePath, wizardComponent);
            }
            catch (Exception ep)
            {
                m_loggerManager.LogError(ep);

                string message = string.Format(Translator.Translate("Error_SaveStepDefinition"), ep.Message);

                _uiService.Invoke().ShowError(message);
            }
        }

        /// <summary>
        /// This returns an empty string in every unsuccessful case: the user answers No, the user
        /// selects nothing, the file is missing, or reading fails. The last two also show an error.
        /// The caller cannot tell a declined prompt from a failure.
        /// </summary>
        private string UserResourceFileName()
        {
            string message;
            var fileName = string.Empty;

            message = Translator.Translate("AddNewResourceFile");

            if (_uiService.Invoke().ShowMessage(message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return string.Empty;

            fileName = _uiService.Invoke().SelectFile(Translator.Translate("SelectFile_Title"));

            if (string.IsNullOrEmpty(fileName))
                return string.Empty;

            // The existence check goes through IFileSystem, so tests can substitute a fake file
            // system.
            if (!_fileSystem.File.Exists(fileName))
            {
                message = string.Format(Translator.Translate("Error_FileNotFound"), fileName);
                _uiService.Invoke().ShowError(message);
                return string.Empty;
            }

            try
            {
                // Reading can still throw even after the existence check, for example if the file
                // is locked. The catch below handles that case.
                return _fileSystem.File.ReadAllText(fileName);
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex);
                message = string.Format(Translator.Translate("ErrorImportTranslations"), fileName);
                _uiService.Invoke().ShowError(message);
                return string.Empty;
            }
        }       
    }
}
