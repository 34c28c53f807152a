using System.ComponentModel;

namespace Dravevio.NextGenAP.Core.Models
{
    /// <summary>
    /// Base of the editor's view models: raises PropertyChanged for a named property and holds
    /// the busy state.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _isBusy;

        public bool IsBusy
        {
            get => _isBusy;
            set { _isBusy = value; RaisePropertyChanged(nameof(IsBusy)); }
        }

        protected void OnPropertyChanged(string propertyName) => RaisePropertyChanged(propertyName);

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
