/*
 * Card view model for Sls1CardView that holds four CollectionModel selections, two inputs and two
 * outputs. It re-exposes the base class's limit and trip-limit values so that each can carry its
 * own Parameter attribute pair. Every selection setter goes through SetField with the one shared
 * handler, OnCollectionModelSelectedPropertyChanged. Dispose hands the same four fields to
 * DisposeField with that handler before the base class cleans up.
 */
using System.Runtime.CompilerServices;
using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.ViewModel
{
	internal class Sls1CardViewModel : SlsXCardViewModel<Sls1CardView>
	{
		public Sls1CardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
			: base(container, safetySettingsViewModel)
		{
		}

		/// <summary>
		/// Backing fields for the four selection properties; in this class they change only in
		/// their setters and in Dispose.
		/// </summary>
		private CollectionModel _inputA;

		private CollectionModel _inputB;

		private CollectionModel _outputA;

		private CollectionModel _outputB;

		public override string AutomationId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Fixed identifier for this card; Sls2CardViewModel reports SlsCard2 instead, so
				// the two cards can be told apart.
				return "SlsCard1";
			}
		}

		[Parameter(30, 11)]
		public CollectionModel InputA
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _inputA;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Assigning the model that is already held does nothing: SetField is not called
				// and no InputA notification is raised.
				if (_inputA != value)
				{
					// This is the same handler that Dispose passes to DisposeField for this field,
					// so the two calls must keep naming the same handler.
					this.SetField<CollectionModel>(ref _inputA, value, OnCollectionModelSelectedPropertyChanged, "InputA");
					OnPropertyChanged("InputA");
				}
			}
		}

		[Parameter(30, 12)]
		public CollectionModel InputB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _inputB;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_inputB == value) return;
				this.SetField<CollectionModel>(ref _inputB, value, OnCollectionModelSelectedPropertyChanged, "InputB");
				OnPropertyChanged("InputB");
			}
		}

		/// <summary>
		/// Returns the base value unchanged; only the attached Parameter pair differs, (200, 22)
		/// here against (200, 32) in Sls2CardViewModel.
		/// </summary>
		[Parameter(200, 22)]
		public override LimitedValueModel<double> LimitNegative
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.LimitNegative;
			}
		}

		[Parameter(200, 23)]
		public override LimitedValueModel<double> LimitPositive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.LimitPositive;
			}
		}

		[Parameter(30, 15)]
		public CollectionModel OutputA
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _outputA;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Like InputA and InputB, an equal assignment returns early, and OnPropertyChanged
				// is raised only after SetField has stored the new model.
				if (_outputA == value) return;
				this.SetField<CollectionModel>(ref _outputA, value, OnCollectionModelSelectedPropertyChanged, "OutputA");
				OnPropertyChanged("OutputA");
			}
		}

		[Parameter(30, 16)]
		public CollectionModel OutputB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _outputB;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_outputB == value) return;
				this.SetField<CollectionModel>(ref _outputB, value, OnCollectionModelSelectedPropertyChanged, "OutputB");
				OnPropertyChanged("OutputB");
			}
		}

		/// <summary>
		/// Only attaches the Parameter pair (30, 13) to the base trip limit; the getter adds no
		/// logic of its own.
		/// </summary>
		[Parameter(30, 13)]
		public override LimitedValueModel<double> TripLimitNegative
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.TripLimitNegative;
			}
		}

		[Parameter(30, 14)]
		public override LimitedValueModel<double> TripLimitPositive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.TripLimitPositive;
			}
		}

		/// <summary>
		/// Releases the four selections in field order, sets each field to null after its
		/// DisposeField call, and calls base.Dispose only after all four are done.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Dispose()
		{
			this.DisposeField<CollectionModel>(ref _inputA, OnCollectionModelSelectedPropertyChanged);
			_inputA = null;
			this.DisposeField<CollectionModel>(ref _inputB, OnCollectionModelSelectedPropertyChanged);
			_inputB = null;
			this.DisposeField<CollectionModel>(ref _outputA, OnCollectionModelSelectedPropertyChanged);
			_outputA = null;
			this.DisposeField<CollectionModel>(ref _outputB, OnCollectionModelSelectedPropertyChanged);
			_outputB = null;
			base.Dispose();
		}
	}
}
