/*
 * Loads and saves plot data through a view, masking the view while each operation runs and
 * reporting failures through the UI service. A load requested during a save is deferred via a
 * pending flag, and the save's completion then starts it or just unmasks. A save starts only when
 * neither a load nor a save is running. The view's async methods call back into the private
 * completion handlers, which update the mask and the flags.
 */
using System;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class PlotDialogPresenter
    {
        private readonly IUIService uiService;

        /// <summary>
        /// Indicates that the data must be loaded once the running save has finished.
        /// </summary>
        private bool loadPending;

        /// <summary>
        /// Indicates that the last load of the data failed.
        /// </summary>
        private bool loadFailed;

        public PlotDialogPresenter(IPlotDialogView view, IUIService uiService)
        {
            this.View = view;
            this.uiService = uiService;
        }

        private IPlotDialogView View { get; set; }

        public virtual void Load()
        {
            // A load requested during a save is deferred: the flag makes Saved start it, and the
            // mask shows the saving text meanwhile.
            if (this.View.IsDataUnloading)
            {
                this.loadPending = true;
                this.View.Mask(Translator.Translate(Language.SavingDrive));
            }
            else if (!this.View.IsLoadingData)
            {
                this.LoadData();
            }
        }

        public virtual void Saved()
        {
            // With no deferred load, the save's completion only removes the mask.
            if (!this.loadPending)
            {
                this.View.UnMask();
                return;
            }

            this.loadPending = false;
            this.LoadData();
        }

        public virtual void UnLoadAsync()
        {
            if (this.View.IsLoadingData)
            {
                return;
            }

            if (this.View.IsDataUnloading)
            {
                return;
            }

            const string message = Language.SavingDrive;
            // After a failed load, the user must answer Yes before the save starts; any other
            // answer returns without masking or saving.
            if (this.loadFailed)
            {
                if (this.uiService.ShowMessage(Translator.Translate(Language.ConfirmationText), Translator.Translate(message), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
            }

            this.View.Mask(Translator.Translate(message));
            // The first callback gets the save's exception and shows its message only when it is
            // non-null; the second runs SavingCompleted.
            this.View.SaveDataAsync(x => ExecuteIfNotNull(x, this.uiService.ShowError), this.SavingCompleted);
        }

        private void LoadData()
        {
            // Reset so that a later save asks for confirmation only if this load fails.
            this.loadFailed = false;
            const string loactionKey = Language.LoadingDriveStatistics;
            this.View.Mask(Translator.Translate(loactionKey));
            this.View.LoadDataAsync(this.LoadingCompleted, this.LoadingSuccessfullyCompleted);
        }

        private void LoadingCompleted(Exception ex)
        {
            // A null exception means success, and unmasking is then left to
            // LoadingSuccessfullyCompleted.
            switch (ex)
            {
                case null:
                    break;
                default:
                    this.View.Clear();
                    this.View.UnMask();
                    this.loadFailed = true;
                    this.uiService.ShowError(ex.Message);
                    break;
            }
        }

        private void LoadingSuccessfullyCompleted()
        {
            this.View.UnMask();
        }

        private void SavingCompleted()
        {
            // Saved may start a deferred load before the view is cleared.
            this.Saved();
            this.View.Clear();
        }

        private void ExecuteIfNotNull(Exception ex, Action<string> showErrorMethod)
        {
            if (ex == null)
            {
                return;
            }

            showErrorMethod(ex.Message);
        }
    }
}
