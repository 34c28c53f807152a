/*
 * Presents one card view model as a selectable tile and relays the card's view to whoever listens
 * on ViewVisibilityChanged. The constructor subscribes to the card's PropertyChanged and
 * HideViewRequest, loads its model and seeds Title, the tooltip and Edited. Running
 * OpenCardCommand pushes slider visibility and state into the card, reloads it, creates its view
 * and raises ViewVisibilityChanged with true. A hide request raises it with false, drops the view
 * and reads Enabled and Edited back from the card. Derived tiles read and write safety parameters
 * in the main view model's list through GetParameter and SetParameter. Dispose detaches from and
 * disposes the card, after which the card-dependent methods throw.
 */
namespace SafetySetting2.ViewModel
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Runtime.CompilerServices;

	using Core.Utils;

	using Microsoft.Practices.Prism.Commands;

	using SafetySetting2.Interfaces;
	using SafetySetting2.Models;
	using SafetySetting2.View;

	public abstract class TileViewModel : INotifyPropertyChanged, System.IDisposable
	{
		/// <summary>
		/// Raised with visible true after a card view is created, and with false when the card asks
		/// to hide, passing the view that CreateView returned.
		/// </summary>
		public delegate void ViewVisibilityHandler(TileViewModel tile, BaseCardView view, bool visible);

		/// <summary>
		/// Filter flags the tile belongs to; Filter tests the current filter against them.
		/// </summary>
		protected readonly TileFilterTypes m_availableFilters;
		protected ICardViewModel m_cardViewModel;
		protected ISafetySettingsViewModel m_mainViewModel;

		private readonly string m_activationTileToolTip;
		/// <summary>
		/// The card view currently shown, or null when none is open; TransferControl does nothing
		/// while this is null.
		/// </summary>
		private BaseCardView m_baseCardView;
		private PropertyChangedEventHandler m_propertyChanged;
		private ViewVisibilityHandler m_viewVisibilityChanged;
		private bool m_edited;
		private bool m_enabled;
		private bool m_filteredOut;
		private bool m_isReadOnly;
		private DelegateCommand<object> m_openCardCommand;
		private string m_title = string.Empty;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel, TileFilterTypes availableFilters)
		{
			this.m_mainViewModel = mainViewModel;
			// Read once here; IsReadOnly has a private setter that nothing else calls, so a later
			// change of the main view model's mode does not reach the tile.
			this.IsReadOnly = this.m_mainViewModel.ParametersInReadOnlyMode;
			this.m_availableFilters = availableFilters;

			this.OpenCardCommand = new DelegateCommand<object>(this.OnOpenCard, this.CanOpenCard);

			this.m_cardViewModel = cardViewModel;

			// cardViewModel must not be null, since it is dereferenced here before any
			// null-conditional use.
			this.m_cardViewModel.PropertyChanged += this.CardViewModelOnPropertyChanged;
			this.m_cardViewModel.HideViewRequest += this.OnHideViewRequest;

			this.Title = this.m_cardViewModel?.Title ?? string.Empty;
			this.m_activationTileToolTip = this.m_cardViewModel?.ActivationTileToolTipText ?? string.Empty;

			// Loading before reading IsChanged makes Edited reflect the loaded state; because
			// m_edited starts false, a notification is raised only when IsChanged is true.
			this.m_cardViewModel.LoadModel();

			this.Edited = this.m_cardViewModel.IsChanged;
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				// Lock-free add: combine onto a snapshot and store it only if the field still
				// holds that snapshot, otherwise retry with the value another thread stored, so
				// concurrent subscriptions are not lost.
				PropertyChangedEventHandler originalHandler;
				PropertyChangedEventHandler lhs = this.m_propertyChanged;

				do
				{
					originalHandler = lhs;
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)
						System.Delegate.Combine(originalHandler, value);

					lhs = System.Threading.Interlocked.CompareExchange(
						ref this.m_propertyChanged,
						newHandler,
						originalHandler);
				}
				while (lhs != originalHandler);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				PropertyChangedEventHandler originalHandler;
				PropertyChangedEventHandler lhs = this.m_propertyChanged;

				do
				{
					originalHandler = lhs;
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)
						System.Delegate.Remove(originalHandler, value);

					lhs = System.Threading.Interlocked.CompareExchange(
						ref this.m_propertyChanged,
						newHandler,
						originalHandler);
				}
				while (lhs != originalHandler);
			}
		}

		/// <summary>
		/// Same compare-and-swap loops as PropertyChanged, for the view visibility handlers.
		/// </summary>
		public event ViewVisibilityHandler ViewVisibilityChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				ViewVisibilityHandler originalHandler;
				ViewVisibilityHandler lhs = this.m_viewVisibilityChanged;

				do
				{
					originalHandler = lhs;
					ViewVisibilityHandler newHandler = (ViewVisibilityHandler)System.Delegate.Combine(originalHandler, value);

					lhs = System.Threading.Interlocked.CompareExchange(
						ref this.m_viewVisibilityChanged,
						newHandler,
						originalHandler);
				}
				while (lhs != originalHandler);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				ViewVisibilityHandler originalHandler;
				ViewVisibilityHandler lhs = this.m_viewVisibilityChanged;

				do
				{
					originalHandler = lhs;
					ViewVisibilityHandler newHandler = (ViewVisibilityHandler)System.Delegate.Remove(originalHandler, value);

					lhs = System.Threading.Interlocked.CompareExchange(
						ref this.m_viewVisibilityChanged,
						newHandler,
						originalHandler);
				}
				while (lhs != originalHandler);
			}
		}

		public virtual string ActivationTileToolTip
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The tooltip text is shown only when the tile cannot be edited; with the base
				// CanEditTile of true this always returns an empty string.
				return this.CanEditTile ? string.Empty : this.m_activationTileToolTip;
			}
		}

		public abstract string AutomationId { get; }

		public TileFilterTypes AvailableFilters
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return m_availableFilters; }
		}

		public abstract string ButtonAutomationId { get; }

		public virtual bool CanEditTile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return true; }
		}

		public virtual bool CanUserChangeEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return !this.IsReadOnly; }
		}

		public bool Edited
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.m_edited; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				// Equal values return early, so bindings see a notification only on a real change.
				if (this.m_edited == value)
					return;

				this.m_edited = value;
				this.OnPropertyChanged(nameof(this.Edited));
			}
		}

		public virtual bool Enabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.m_enabled; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (this.m_enabled == value)
					return;

				this.m_enabled = value;

				this.OnPropertyChanged(nameof(this.Enabled));
			}
		}

		public bool FilteredOut
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.m_filteredOut; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (this.m_filteredOut == value)
					return;
				this.m_filteredOut = value;
				this.OnPropertyChanged(nameof(this.FilteredOut));
			}
		}

		// Cleared by the main view model when the tile view is shown again.
		public bool IsSelected { get; set; }

		public bool IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.m_isReadOnly; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (this.m_isReadOnly == value)
					return;
				this.m_isReadOnly = value;

				this.OnPropertyChanged(nameof(this.IsReadOnly));
				// CanUserChangeEnabled is computed from IsReadOnly, so both names are raised to
				// keep bindings consistent.
				this.OnPropertyChanged(nameof(this.CanUserChangeEnabled));
			}
		}

		public DelegateCommand<object> OpenCardCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.m_openCardCommand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				if (this.m_openCardCommand == value)
					return;
				this.m_openCardCommand = value;
				this.OnPropertyChanged(nameof(this.OpenCardCommand));
			}
		}

		public string Title
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.m_title; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Ordinal comparison; assigning the same text, or null over null, raises nothing.
				if (string.Equals(this.m_title, value, System.StringComparison.Ordinal))
					return;
				this.m_title = value;
				this.OnPropertyChanged(nameof(this.Title));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Dispose()
		{
			// Handlers are detached before the card is disposed, so events the card raises while
			// disposing do not reach this tile. A second Dispose skips this block because the
			// field is already null.
			if (this.m_cardViewModel != null)
			{
				this.m_cardViewModel.HideViewRequest -= this.OnHideViewRequest;
				this.m_cardViewModel.PropertyChanged -= this.CardViewModelOnPropertyChanged;
				this.m_cardViewModel.Dispose();
			}

			this.m_cardViewModel = null;
			this.m_mainViewModel = null;

			// Clearing the fields drops every subscriber at once without going through the remove
			// accessors.
			this.m_viewVisibilityChanged = null;
			this.m_propertyChanged = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Filter(TileFilterTypes currentFilter)
		{
			// HasFlag is true only if every bit of currentFilter is in the available set: with
			// available bits 1 and 2, a filter of 2 keeps the tile and 2|4 hides it. A zero filter
			// hides nothing. The open command's CanExecute is not requeried here.
			this.FilteredOut = !this.m_availableFilters.HasFlag(currentFilter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshTitlesView()
		{
			// Reloads the card model so Edited follows the card's current change state.
			this.m_cardViewModel.LoadModel();
			this.Edited = this.m_cardViewModel.IsChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendUiNotification()
		{
			// Raises every displayed property whether or not it changed and requeries the command,
			// forcing bindings to re-read, for example CanOpenCard after FilteredOut changed.
			this.OnPropertyChanged(nameof(this.IsReadOnly));
			this.OnPropertyChanged(nameof(this.FilteredOut));
			this.OnPropertyChanged(nameof(this.Edited));
			this.OnPropertyChanged(nameof(this.Title));
			this.OnPropertyChanged(nameof(this.Enabled));
			this.OnPropertyChanged(nameof(this.ActivationTileToolTip));

			if (this.OpenCardCommand != null)
				this.OpenCardCommand.RaiseCanExecuteChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static bool IsParameterNotSetTo(SafetyParameter parameter, int value)
		{
			// The cast truncates toward zero, so 2.9 counts as 2. A missing parameter gives false
			// here and in IsParameterSetTo, so the two are not negations of each other.
			return parameter != null && (int)parameter.ValueAsDouble != value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static bool IsParameterSetTo(SafetyParameter parameter, int value)
		{
			return parameter != null && (int)parameter.ValueAsDouble == value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected SafetyParameter GetParameter(int group, int index)
		{
			// First parameter matching both group and index; null when there is no match or the
			// main view model or its list is null, as after Dispose.
			return this.m_mainViewModel?.Parameters?.FirstOrDefault(x => x.Group == group && x.Index == index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = this.m_propertyChanged;

			handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected SafetyParameter SetParameter(int group, int index, int value)
		{
			SafetyParameter param = this.GetParameter(group, index);

			// In read-only mode the parameter is returned untouched, and it may be null.
			if (this.IsReadOnly)
				return param;

			if (param == null)
				return null;

			// Non-enumerated values are stored as the integer's text; enumerated ones as the name
			// of the first list entry whose Value matches, which becomes null if none matches.
			if (param.ValueType != SafetyParameterType.Enumerated)
			{
				param.Value = value.ToString();
			}
			else
			{
				param.Value = param.ValueNameList.FirstOrDefault(q => q.Value == value)?.Name;
			}
			// Both branches store the raw integer and mark the parameter valid, even when no
			// enumerated name was found.
			param.ValueAsObject = value;
			param.IsValid = true;

			return param;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CanOpenCard(object parameter)
		{
			// The command is available only for a tile not hidden by the filter, editable, and not
			// yet disposed.
			return !this.FilteredOut && this.CanEditTile && this.m_cardViewModel != null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnHideViewRequest(object sender, System.EventArgs e)
		{
			// Notified before the view is cleared, because TransferControl returns early once
			// m_baseCardView is null.
			this.TransferControl(false);

			this.m_baseCardView = null;
			this.Enabled = this.m_cardViewModel.SliderState;

			this.Edited = this.m_cardViewModel.IsChanged;

			// Raised explicitly because the setters above stay silent when the values did not
			// change.
			this.OnPropertyChanged(nameof(this.Title));
			this.OnPropertyChanged(nameof(this.Enabled));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CardViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Card property names are matched against this tile's own names Title and Enabled.
			if (e.PropertyName == nameof(this.Title))
			{
				this.Title = this.m_cardViewModel?.Title ?? string.Empty;
			}

			if (e.PropertyName == nameof(this.Enabled))
			{
				// An Enabled change from the card reloads it and shows a fresh view through
				// ShowCardView, raising ViewVisibilityChanged with true.
				this.Enabled = this.m_cardViewModel.IsEnabled;
				this.OnPropertyChanged(nameof(this.Enabled));
				this.ShowCardView();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowCardView()
		{
			this.m_cardViewModel.LoadModel();

			// The cast throws if CreateView returns anything other than a BaseCardView.
			this.m_baseCardView = (BaseCardView)this.m_cardViewModel.CreateView();

			this.TransferControl(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnOpenCard(object obj)
		{
			MouseWaitCursorExtension.SetCursorToWait();

			// Detached while the slider values are pushed, so an Enabled change raised by those
			// setters does not run ShowCardView on top of the explicit call below.
			this.m_cardViewModel.PropertyChanged -= this.CardViewModelOnPropertyChanged;

			this.m_cardViewModel.IsSliderVisible = this.CanUserChangeEnabled;
			this.m_cardViewModel.SliderState = this.Enabled;

			this.m_cardViewModel.PropertyChanged += this.CardViewModelOnPropertyChanged;

			this.ShowCardView();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TransferControl(bool visible)
		{
			if (this.m_baseCardView == null)
				return;

			// Copying the handler to a local means a concurrent unsubscribe between the null check
			// and the call cannot make it null.
			ViewVisibilityHandler visibilityChanged = this.m_viewVisibilityChanged;
			if (visibilityChanged == null)
				return;

			visibilityChanged(this, this.m_baseCardView, visible);
		}
	}
}
