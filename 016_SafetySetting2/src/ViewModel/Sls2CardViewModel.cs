/*
 * Card view model for Sls2CardView that holds a single input and a single output CollectionModel
 * selection. It follows the same pattern as Sls1CardViewModel. Setters pass new selections through
 * SetField with a shared handler. The limit and trip-limit overrides return the base values under
 * this card's own Parameter pairs. Dispose releases both selections before the base class.
 */
using System.Runtime.CompilerServices;
using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.ViewModel
{
	internal class Sls2CardViewModel : SlsXCardViewModel<Sls2CardView>
	{
		public Sls2CardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
			: base(container, safetySettingsViewModel)
		{
		}

		private CollectionModel _input;

		private CollectionModel _output;

		public override string AutomationId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "SlsCard2";
			}
		}

		[Parameter(30, 21)]
		public CollectionModel Input
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _input;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
                // An equal assignment returns early, so neither SetField nor the Input
                // notification runs.
                if (_input == value) return;
				this.SetField<CollectionModel>(ref _input, value, OnCollectionModelSelectedPropertyChanged, "Input");
				OnPropertyChanged("Input");
			}
		}

		/// <summary>
		/// Returns base.LimitNegative as is; only the Parameter pair (200, 32) is specific to this
		/// card.
		/// </summary>
		[Parameter(200, 32)]
		public override LimitedValueModel<double> LimitNegative
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.LimitNegative;
			}
		}

		[Parameter(200, 33)]
		public override LimitedValueModel<double> LimitPositive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.LimitPositive;
			}
		}

		[Parameter(30, 24)]
		public CollectionModel Output
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _output;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				if (_output == value) return;
				this.SetField<CollectionModel>(ref _output, value, OnCollectionModelSelectedPropertyChanged, "Output");
				OnPropertyChanged("Output");
			}
		}

		/// <summary>
		/// Returns the base trip limit; the attribute pair (30, 22) is what distinguishes it from
		/// Sls1CardViewModel's (30, 13).
		/// </summary>
		[Parameter(30, 22)]
		public override LimitedValueModel<double> TripLimitNegative
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.TripLimitNegative;
			}
		}

		[Parameter(30, 23)]
		public override LimitedValueModel<double> TripLimitPositive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.TripLimitPositive;
			}
		}

		/// <summary>
		/// Input and then Output are handed to DisposeField with the setter handler and then set to
		/// null; base.Dispose runs last.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Dispose()
		{
			this.DisposeField<CollectionModel>(ref _input, OnCollectionModelSelectedPropertyChanged);
			_input = null;
			this.DisposeField<CollectionModel>(ref _output, OnCollectionModelSelectedPropertyChanged);
			_output = null;
			base.Dispose();
		}
	}
}
