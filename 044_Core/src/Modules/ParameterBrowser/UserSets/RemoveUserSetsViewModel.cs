/*
 * Drives a dialog that lists user sets as checkable entries and reports which ones to remove.
 * Initialize turns the given identifiers into selection items and subscribes to their property
 * changes. Those changes keep IsAnyUserSetSelected in sync. Each of the two commands closes the
 * window through the window service and then raises DialogResultReceived. Cancel sends an empty
 * list, while remove sends the indices of the checked items. Dispose unhooks the handlers and
 * empties the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ActiproSoftware.Windows.Input;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.UserControls.WindowServices;

namespace Core.Modules.ParameterBrowser.UserSets
{
	public class RemoveUserSetsViewModel : BaseViewModel, IRemoveUserSetsViewModel
	{
		/// <summary>
		/// Translation key for the title text that prefixes every entry label.
		/// </summary>
		protected internal const string userSetsTranslationPath = "Core/Modules/ParameterBrowser/UserSets/UserSetTitle";

		private readonly ILocalizationProvider _localizationProvider;
		private IWindowService _windowService;
		private bool _isAnyUserSetSelected;
		/// <summary>
		/// Backing delegate for DialogResultReceived, raised only by the two command handlers after
		/// the window is closed.
		/// </summary>
		private EventHandler<RemoveUserSetsEventArgs> _dialogResultReceived;
		private ICommand _cancelCommand;
		private ICommand _removeCommand;
		private ObservableCollection<UserSetSelectionViewModel> _userSets;

		public event EventHandler<RemoveUserSetsEventArgs> DialogResultReceived
		{
			add { _dialogResultReceived += value; }
			remove { _dialogResultReceived -= value; }
		}

		public ICommand CancelCommand
		{
			get { return _cancelCommand; }
			private set { _cancelCommand = value; }
		}

		public ICommand RemoveCommand
		{
			get { return _removeCommand; }
			private set { _removeCommand = value; }
		}

		public ObservableCollection<UserSetSelectionViewModel> UserSets
		{
			get { return _userSets; }
			private set { _userSets = value; }
		}

		public bool IsAnyUserSetSelected
		{
			get { return _isAnyUserSetSelected; }
			set
			{
				_isAnyUserSetSelected = value;
				NotifyPropertyChanged(nameof(IsAnyUserSetSelected));
			}
		}

		/// <summary>
		/// Recomputed on each read from the current check states. It returns the Index of every
		/// checked entry, in list order, or a new empty list when UserSets is null.
		/// </summary>
		public List<int> UserSetsToBeRemoved => UserSets?.Where(x => x.IsChecked).Select(x => x.Index).ToList() ?? new List<int>();

		public RemoveUserSetsViewModel(
			ILocalizationProvider localizationProvider,
			IWindowService windowService)
		{
            _localizationProvider = localizationProvider;
			_windowService = windowService;

			CancelCommand = new DelegateCommand<object>(OnReplyCancel);
			RemoveCommand = new DelegateCommand<object>(OnReplyRemove);
		}

		/// <summary>
		/// Always replaces UserSets with a new collection, so any earlier entries are dropped. A
		/// null or empty input leaves it empty, with no handlers attached.
		/// </summary>
		public void Initialize(List<int> userSetsIdentifiers)
		{
			UserSets = new ObservableCollection<UserSetSelectionViewModel>();
			if (userSetsIdentifiers == null || userSetsIdentifiers.Count == 0)
			{
				return;
			}

			string userSetTitle = _localizationProvider.GetTranslation(userSetsTranslationPath);
			foreach (int userSetIdentifier in userSetsIdentifiers)
			{
                // The label shown is one higher than the identifier, so identifier 0 becomes
                // "<title> 1" and 4 becomes "<title> 5". Duplicate identifiers produce separate
                // entries.
                UserSets.Add(new UserSetSelectionViewModel(userSetIdentifier, $"{userSetTitle} {userSetIdentifier + 1}"));
			}

			foreach (var userSet in UserSets)
			{
				// Any property change on any entry, not only a change to IsChecked, triggers a
				// recount of the selection.
				userSet.PropertyChanged += ValidateUserSetSelection;
			}
		}

		private void ValidateUserSetSelection(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Comparing with true turns a null UserSets into false instead of a null result.
			IsAnyUserSetSelected = UserSets?.Any(x => x.IsChecked) == true;
		}

		private void OnReplyCancel(object data)
		{
			// The command parameter is cast with "as", so a parameter that is not an IDisplayable
			// reaches Close as null.
			_windowService.Close(data as IDisplayable, false);

			// Cancel always reports an empty list, whatever entries are checked.
			_dialogResultReceived?.Invoke(this, new RemoveUserSetsEventArgs(new List<int>()));
		}

		private void OnReplyRemove(object data)
		{
			_windowService.Close(data as IDisplayable, true);

			// Reads the checked indices after the window is closed, at the moment the event is
			// raised.
			_dialogResultReceived?.Invoke(this, new RemoveUserSetsEventArgs(UserSetsToBeRemoved));
		}

		protected override void Dispose(bool disposing)
		{
			// Detaches the handler from each entry before clearing, so entries removed from the
			// list no longer call back into this instance.
			foreach (var userSetSelection in this.UserSets)
			{
                userSetSelection.PropertyChanged -= ValidateUserSetSelection;
			}

			this.UserSets.Clear();
		}
	}
}
