/*
 * Saves the designer project to its current file. Execute validates the root steps, checks that
 * the file can be written, then saves it while showing progress; any exception is logged and shown
 * as an error. OnProjPropertyChanged keeps CanExecute tied to whether the project manager has a
 * current file, and Dispose detaches that handler.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils.Extensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.StepDesigner.Core.Api;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class SaveStepDefinitionCommand : Command
    {
        public override void Execute(object parameter)
        {
            LogUsage(parameter);
            var filename = projManager.CurrentFile;
            try
            {
                // A failed validation returns without saving and without showing an error here.
                if (_validator.Validate(_rootStepsProvider.RootSteps.ToList()) == false)
                    return;

                // If the file can't be written to, nothing is saved.
                if (_stepDefinitionFileHelper.CanWriteTo(filename))
                {
                    _uiService.RunWithProgress(delegate (ProgressNotyfier not)
                    {
                        not.Notify(string.Format(Translator.Translate("ID_SAVING_FILE"), _fileSystem.Path.GetFileName(filename)));
                        // Saves to the path captured at the start of Execute.
                        projManager.SaveProjectAs(filename);
                    });
                }
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex);
                var errorMesage = string.Format(Translator.Translate("ID_REPROT_INCIDENT"), ex.Message);
                _uiService.ShowError(errorMesage);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            projManager.PropertyChanged -= OnProjPropertyChanged;
        }

        void OnProjPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var projManager = (IDesignerProjectManager)sender;
            // Only changes to CurrentFile matter here; a null or empty file name disables the
            // command.
            if (e.PropertyName == PropertyExtensions.GetName(() => projManager.CurrentFile))
            {
                CanExecute = !(string.IsNullOrEmpty(projManager.CurrentFile));
            }
        }
    }
}
