/*
 * Bindable model holding a drive name and two icon strings. Each setter stores its value and then
 * raises PropertyChanged with its own property name, even when the new value equals the old one.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FirmwareManager.FirmwareLoader.Models
{
    public class DriveListUpdateAvailable : INotifyPropertyChanged
    {
        private string _driveName;
        private string _leftIcon;
        private string _rightIcon;

        public event PropertyChangedEventHandler PropertyChanged;

        public string DriveName
        {
            get => _driveName;
            set
            {
                _driveName = value;
                NotifyPropertyChanged();
            }
        }

        public string LeftIcon
        {
            get => _leftIcon;
            set
            {
                _leftIcon = value;
                NotifyPropertyChanged();
            }
        }

        public string RightIcon
        {
            get => _rightIcon;
            set
            {
                _rightIcon = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling setter's name; copying the event to
        /// a local first keeps the null check and the call on the same delegate if a subscriber
        /// detaches in between.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
