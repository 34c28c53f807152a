using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Core.Lib.BaseClass
{
    /// <summary>
    /// Base of the models that tell their views of changed properties (drive navigation items, drive state, content entities).
    /// </summary>
    public class NotifyPropertyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
