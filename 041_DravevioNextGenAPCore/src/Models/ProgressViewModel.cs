namespace Dravevio.NextGenAP.Core.Models
{
    /// <summary>
    /// A view model that shows the progress of long work: busy state, message and progress value.
    /// </summary>
    public class ProgressViewModel : ViewModelBase, System.IDisposable
    {
        public virtual void Dispose()
        {
        }

        private string _busyMessage;
        private double _progress;

        public string BusyMessage
        {
            get => _busyMessage;
            set { _busyMessage = value; RaisePropertyChanged(nameof(BusyMessage)); }
        }

        public double Progress
        {
            get => _progress;
            set { _progress = value; RaisePropertyChanged(nameof(Progress)); }
        }

        /// <summary>Shows the progress dialog exported for this view model type, not modal.</summary>
        public void ShowProgressReportDialog()
        {
            Dravevio.NextGenAP.Core.Factories.ViewDialogFactory.GetDialog<ProgressViewModel>()?.Show(this);
        }

        /// <summary>Ends the busy state and clears message and progress.</summary>
        protected void ResetProgress()
        {
            IsBusy = false;
            BusyMessage = null;
            Progress = 0;
        }

        /// <summary>Ends the busy state.</summary>
        protected void HideProgress()
        {
            IsBusy = false;
        }
    }
}
