/*
 * Runs a dialog for adding a user set. Initialize builds a row for the new set and rows for the
 * existing identifiers, then selects the first existing name. The mode command records the chosen
 * AddNewUserSetMode. OK and Cancel each close the window through the window service, passing true
 * or false. Both then raise DialogResultReceived with the new set's id, the recorded mode and the
 * selected set's id, or -1 when nothing is selected.
 */
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.UserControls.WindowServices;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public class AddNewUserSetViewModel : BaseViewModel, IAddNewUserSetViewModel
    {
        private readonly ILocalizationProvider _localizationProvider;
        private readonly string _userSetDisplayName;
        private readonly IWindowService _windowService;
		private AddNewUserSetMode _addNewUserSetMode;
		private string _selectedUserSetName;

		public event EventHandler<AddNewUserSetEventArgs> DialogResultReceived;

		public DelegateCommand<IDisplayable> CancelCommand { get; }
        public UserSetRowViewModel NewUserSet { get; private set; }
        public DelegateCommand<IDisplayable> OkCommand { get; }
        public DelegateCommand<AddNewUserSetMode?> SelectedModeCommand { get; }
        /// <summary>
        /// Matches by display name, and each name is built from the same translated key plus
        /// identifier + 1. So a duplicated identifier resolves to its first row. Before Initialize,
        /// UserSets is null and this yields null.
        /// </summary>
        public UserSetRowViewModel SelectedUserSet
            => UserSets?.FirstOrDefault(x => x.Name == SelectedUserSetName);
        public string SelectedUserSetName
        {
            get => _selectedUserSetName;
            set
            {
                if (_selectedUserSetName != value)
                {
                    _selectedUserSetName = value;
                    NotifyPropertyChanged(nameof(SelectedUserSetName));
                }
            }
        }
        public string Title { get; private set; }
        public ObservableCollection<UserSetRowViewModel> UserSets { get; private set; }
        /// <summary>
        /// Builds a new collection from UserSets on every read, so it reflects the current rows but
        /// needs Initialize to have created UserSets.
        /// </summary>
        public ObservableCollection<string> UserSetsNames
            => new ObservableCollection<string>(this.UserSets.Select(x => x.Name));

        public AddNewUserSetViewModel(
            ILocalizationProvider localizationProvider,
            IWindowService windowService)
        {
            _localizationProvider = localizationProvider;
            _userSetDisplayName = "ParameterBrowserUserSetDisplayValue";
            _windowService = windowService;

            SelectedModeCommand
                = new DelegateCommand<AddNewUserSetMode?>(_ => OnSelectedModeCommand(_));
            CancelCommand
                = new DelegateCommand<IDisplayable>(p => OnCancelClick(p));
            OkCommand
                = new DelegateCommand<IDisplayable>(p => OnOkClick(p));
        }

        /// <summary>
        /// LoadUserSets must run before UserSetsNames is read on the next line. With no existing
        /// identifiers, the selected name stays null.
        /// </summary>
        public void Initialize(List<int> userSetsIdentifiers, int maxUserSetsCount, int? newUserSetIdentifier)
        {
            CreateNewUserSetCollection(userSetsIdentifiers, maxUserSetsCount, newUserSetIdentifier);
            LoadUserSets(userSetsIdentifiers);
            SelectedUserSetName = this.UserSetsNames.FirstOrDefault();
            this.Title = this.NewUserSet?.Name;
        }

        protected override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Returns the lowest identifier not in the list, or false. For example, occupied [0, 1, 3]
        /// with a limit of 5 steps past 0 and 1 and returns 2. A null or empty list gives 0. A list
        /// holding at least the limit's count, or a limit below 1, gives false and -1.
        /// </summary>
        private static bool TryFindAvailableUserSetIndex(List<int> occupiedIndices, int maxUserSetsCount, out int index)
        {
            // We use -1 to indicate limit of user sets was reached
            int result = -1;
            if (maxUserSetsCount >= 1)
            {
                // First index is set to zero because it is default when user user set list is empty
                int userSetIndex = 0;
                if (occupiedIndices != null && occupiedIndices.Count != 0)
                {
                    if (occupiedIndices.Count < maxUserSetsCount)
                    {
                        for (int i = 0; i < maxUserSetsCount; i++)
                        {
                            if (occupiedIndices.Contains(userSetIndex))
                            {
                                userSetIndex++;
                                continue;
                            }
                            break;
                        }
                        result = userSetIndex;
                    }
                }
                else
                {
                    result = userSetIndex;
                }
            }
            index = result;
            return result != -1;
        }

        private void OnOkClick(IDisplayable window)
        {
            // The window is closed with true before subscribers hear the result. Cancel passes
            // false but sends the same event data.
            this._windowService.Close(window, true);

            // Raise event with result
            DialogResultReceived?.Invoke(
                this,
                new AddNewUserSetEventArgs(this.NewUserSet.Id, this._addNewUserSetMode, this.SelectedUserSet?.Id ?? -1));
        }

        /// <summary>
        /// A null mode keeps the previous choice. Until a mode is sent, the field holds the enum's
        /// default.
        /// </summary>
        private void OnSelectedModeCommand(AddNewUserSetMode? mode)
            => _addNewUserSetMode = mode ?? _addNewUserSetMode;

        private void OnCancelClick(IDisplayable window)
		{
			this._windowService.Close(window, false);

            // Raise event with result
            DialogResultReceived?.Invoke(
                this,
                new AddNewUserSetEventArgs(this.NewUserSet.Id, this._addNewUserSetMode, this.SelectedUserSet?.Id ?? -1));
        }

		private void CreateNewUserSetCollection(
            List<int> userSetsIdentifiers,
            int maxUserSetsCount,
            int? newUserSetIdentifier)
        {
            // We use -1 as default (the choice is arbitrary)
            int index = -1;

            // If index of new user set is not specified we attempt to determine available index
            if (!newUserSetIdentifier.HasValue && TryFindAvailableUserSetIndex(userSetsIdentifiers, maxUserSetsCount, out int availableIndex))
                index = availableIndex;

            // A supplied identifier always wins. Otherwise the search result is used, or -1 when
            // no identifier is free. In that case the name ends in 0, since names show index + 1
            // (identifier 2 shows as 3).
            index = newUserSetIdentifier ?? index;
            this.NewUserSet = new UserSetRowViewModel(index, $"{_localizationProvider.GetTranslation(_userSetDisplayName)} {index + 1}");
        }

        private void LoadUserSets(List<int> userSetsIdentifiers)
        {
            // Replaces any earlier collection on each call, so a repeated Initialize starts from
            // an empty list.
            this.UserSets = new ObservableCollection<UserSetRowViewModel>();

            // If user sets don’t exist we don’t try to load them
            if (userSetsIdentifiers != null && userSetsIdentifiers.Count > 0)
            {
                foreach (int identifier in userSetsIdentifiers)
                {
                    this.UserSets.Add(
                        new UserSetRowViewModel(identifier, $"{_localizationProvider.GetTranslation(_userSetDisplayName)} {identifier + 1}"));
                }
            }
        }
    }
}
