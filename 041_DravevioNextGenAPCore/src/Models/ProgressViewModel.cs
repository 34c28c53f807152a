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

        private bool _isBusy;
        private string _busyMessage;
        private double _progress;

        public bool IsBusy
        {
            get => _isBusy;
            set { _isBusy = value; RaisePropertyChanged(nameof(IsBusy)); }
        }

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
    }
}
