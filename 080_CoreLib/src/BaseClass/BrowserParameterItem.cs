/*
 * Holds the state of one entry in a parameter browser: the parameter view model it shows, an
 * optional offline view model, a collection of user-set view models, and its channel, drive node,
 * group and index text. Only IsConnected, IsExpanded, IsUpdating, IsVisible and UserSetViewModels
 * raise PropertyChanged when assigned. The other properties are plain stored values, so a bound
 * view is not told when they change. AutomationId and ToString are rebuilt from ParameterViewModel
 * on every read, so ParameterViewModel must be set before either is used.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Core.Lib.Interface;

namespace Core.Lib.BaseClass
{
    public class BrowserParameterItem : IBrowserParameterItem, INotifyPropertyChanged
    {
        private bool _isExpanded;
        private bool _isVisible;
        private bool _isUpdating;
        /// <summary>
        /// Unlike the other flags, which start false, an item counts as connected until something
        /// sets this to false.
        /// </summary>
        private bool _isConnected = true;
        private ParameterViewModel _parameterViewModel;
        private ObservableCollection<ParameterViewModel> _userSetViewModels;
        public event PropertyChangedEventHandler PropertyChanged;
        private int _channel;
        private int _driveNode;
        private IDriveParameterGroup _group;
        private string _indexText;
        private bool _isCustomOfflineParameter;
        private bool _isGroup;
        private ParameterViewModel _offlineParameterViewModel;

        public string AutomationId
        {
            get
            {
                // Reading this with ParameterViewModel still null throws a NullReferenceException.
                var group = ParameterViewModel.Group.ToString();
                var index = ParameterViewModel.Index.ToString();
                // The verbatim string is a single backslash. If Group renders as 3 and Index as
                // 12, a parameter item yields 3\12 and a group item yields just 3.
                return IsGroup ? group : group + @"\" + index;
            }
        }

        public int Channel
        {
            get => _channel;
            set => _channel = value;
        }

        public int DriveNode
        {
            get => _driveNode;
            set => _driveNode = value;
        }

        public IDriveParameterGroup Group
        {
            get => _group;
            set => _group = value;
        }

        public string IndexText
        {
            get => _indexText;
            set => _indexText = value;
        }

        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                // PropertyChanged is raised on every assignment, even when the new value equals
                // the old one, and the same holds for the other notifying setters.
                _isConnected = value;
                OnPropertyChanged(nameof(IsConnected));
            }
        }

        public bool IsCustomOfflineParameter
        {
            get => _isCustomOfflineParameter;
            set => _isCustomOfflineParameter = value;
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        public bool IsGroup
        {
            get => _isGroup;
            set => _isGroup = value;
        }

        public bool IsUpdating
        {
            get => _isUpdating;
            set
            {
                _isUpdating = value;
                OnPropertyChanged(nameof(IsUpdating));
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public ParameterViewModel OfflineParameterViewModel
        {
            get => _offlineParameterViewModel;
            set => _offlineParameterViewModel = value;
        }

        public ParameterViewModel ParameterViewModel
        {
            get => _parameterViewModel;
            set => _parameterViewModel = value;
        }

        public ObservableCollection<ParameterViewModel> UserSetViewModels
        {
            get => _userSetViewModels;
            set
            {
                _userSetViewModels = value;
                OnPropertyChanged(nameof(UserSetViewModels));
            }
        }

        public override string ToString()
        {
            return AutomationId;
        }

        /// <summary>
        /// The setters pass nameof explicitly, which gives the same string CallerMemberName would
        /// supply.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot make the invocation hit null.
            var handler = PropertyChanged;
            if (handler == null) return;
            var e = new PropertyChangedEventArgs(propertyName);
            handler(this, e);
        }
    }
}
