using Core.Lib.ViewModel;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// To remove the user sets it's very necessary to have check boxes,
    /// this is used to select from the list whether for deletion.
    /// </summary>
    public class UserSetSelectionViewModel : BaseViewModel
    {
        #region Attributes

        private bool _isChecked = false;
        private readonly int _index;
        private readonly string _name;

        #endregion Attributes

        #region Constructor

        public UserSetSelectionViewModel(int index, string name)
        {
            _index = index;
            _name = name;
        }
        #endregion Constructor

        #region Properties

        public int Index
        {
            get { return _index; }
        }

        /// <summary>
        /// Raises a change notification on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                NotifyPropertyChanged(nameof(IsChecked));
            }
        }

        public string Name
        {
            get { return _name; }
        }

        #endregion Properties

        #region "IDisposable Support"

        /// <summary>
        /// Nothing to release; the override only satisfies the base class disposal pattern.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }

        #endregion "IDisposable Support"
    }
}
