/*
 * Saves the step designer project to the project manager's current file, but only after the root
 * steps pass validation and the file is confirmed writable. The save runs inside a UI progress
 * operation. Any exception from validation, the write check or the save is logged and shown as a
 * translated error. A project manager property-change handler keeps CanExecute tied to whether a
 * current file is set, and Dispose detaches it.
 */
namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    using DRAVEVIO.DriveStartup.Commands;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.StepDesigner.Controls.Api.Services.Api;
    using DRAVEVIO.DriveStartup.StepDesigner.Services.Api;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.Utils.Extensions;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using DRAVEVIO.StepDesigner.Core.Api;
    using DRAVEVIO.WizardEngine.Api.ProjectManagement;
    using System;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Defines the <see cref="SaveStepDefinitionCommand" />.
    /// </summary>
    public partial class SaveStepDefinitionCommand : Command
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">command parameter.</param>
        public override void Execute(object parameter)
        {
            this.LogUsage(parameter);

            // The path is read once into a local, so the write check, the progress message and the
            // save all use the same file.
            string filename = this.projManager.CurrentFile;
            try
            {
                // If validation or the write check returns false, the method ends without saving
                // or showing anything here.
                if (this.stepDefinitionValidator.Validate(this.stepDesignerNavigator.RootSteps.ToList()))
                {
                    if (this.stepDefinitionFileHelper.CanWriteTo(filename))
                    {
                        this.uiService.RunWithProgress(fi =>
                        {
                            // Only the file name part goes into the message, so
                            // C:\Projects\drive.xml is shown as drive.xml.
                            fi.Notify(
                                string.Format(
                                    Translator.Translate("ID_SDF_SAVE_IN_PROGRESS"),
                                    this.wizardFileSystem.Path.GetFileName(filename)));
                            this.projManager.SaveProjectAs(filename);
                        });
                    }
                }
            }
            catch (Exception e)
            {
                this.m_loggerManager.LogError(e);
                string error = string.Format(Translator.Translate("ID_SDF_SAVE_ERROR"), e.Message);
                this.uiService.ShowError(error);
            }
        }

        /// <summary>
        /// Executes on  Dispose.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Removing the handler stops the project manager from keeping a reference to this
            // command and calling it after disposal.
            this.projManager.PropertyChanged -= this.ProjManager_PropertyChanged;
        }

        /// <summary>
        /// Handles the PropertyChanged event of the project manager.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ProjManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IDesignerProjectManager projManager = (IDesignerProjectManager)sender;
            if (e.PropertyName == PropertyExtensions.GetName(() => projManager.CurrentFile))
            {
                // A null or empty current file disables the command, since Execute saves to that
                // path.
                this.CanExecute = !string.IsNullOrEmpty(projManager.CurrentFile);
            }
        }
    }
}
