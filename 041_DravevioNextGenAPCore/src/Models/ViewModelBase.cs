using System.ComponentModel;

namespace Dravevio.NextGenAP.Core.Models
{
    /// <summary>
    /// Base of the editor's view models: raises PropertyChanged for a named property.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
