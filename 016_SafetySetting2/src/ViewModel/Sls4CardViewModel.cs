using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;
using SafetySetting2.View;
using SafetySetting2.Interfaces;
using SafetySetting2.Resource;

namespace SafetySetting2.ViewModel
{
	/// <summary>
	/// Inherit from SlsXCardViewModel.
	/// Adds the parameters of SLS4.
	/// </summary>
	class Sls4CardViewModel : SlsXCardViewModel<Sls4CardView>
	{
		public Sls4CardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
			: base(container, safetySettingsViewModel)
		{
		}

		/// <summary>
		/// Sets the "AutomationId" without the user defined index to identify the wizard page
		/// </summary>
		public override string AutomationId
		{
			get
			{
				return AutomationIds.Sls4TileCard;
			}
		}
		#region Properties

		// All other properties are inherited from the SlsXCardViewmodel.

		/// <summary>
		/// Refers to the output collection of fail-safe SLS4.
		/// </summary>
		private CollectionModel _Output;
		/// <summary>
		/// SLS4 output collection, parameter 30/44. SLS3 uses 30/34 for its output.
		/// </summary>
		[Parameter(30, 44)]
		public CollectionModel Output
		{
			set
			{
				if (_Output == value)
				{
					return;
				}
				// Assigning the same instance again returns early, so it raises no notification
				// and does not pass the instance through SetField again. The selection-change
				// handler is handed to SetField along with the new collection.
				SetField(ref _Output, value, OnCollectionModelSelectedPropertyChanged, "Output");
				OnPropertyChanged("Output");
			}
			get
			{
				return _Output;
			}
		}

		/// <summary>
		/// Refers to the input collection of fail-safe SLS4.
		/// </summary>
		private CollectionModel _Input;
		/// <summary>
		/// SLS4 input collection, parameter 30/41. SLS3 uses 30/31 for its input.
		/// </summary>
		[Parameter(30, 41)]
		public CollectionModel Input
		{
			set
			{
				if (_Input == value)
				{
					return;
				}
				SetField(ref _Input, value, OnCollectionModelSelectedPropertyChanged, "Input");
				OnPropertyChanged("Input");
			}
			get
			{
				return _Input;
			}
		}
		#endregion

		/// <summary>
		/// Resets all settings of this ViewModel
		/// </summary>
		public override void Dispose()
		{
			// Each collection is released with the same handler it was set with. The field is then
			// nulled so the getters return null afterwards. The base class is disposed last.
			DisposeField(ref _Input, OnCollectionModelSelectedPropertyChanged);
			_Input = null;
			DisposeField(ref _Output, OnCollectionModelSelectedPropertyChanged);
			_Output = null;

			base.Dispose();
		}

		/// <summary>
		/// Returns the "TripLimitNegative" property of the base class.
		/// </summary>
		[Parameter(30, 42)] // OutputMonitoringMinimum3
		public override LimitedValueModel<double> TripLimitNegative
		{
			// These overrides only attach the SLS4 parameter addresses: 30/42 and 30/43 for the
			// trip limits, 200/52 and 200/53 for the limits. The values themselves come from the
			// base class.
			get
			{
				return base.TripLimitNegative;
			}
		}

		/// <summary>
		/// Returns the "TripLimitPositive" property of the base class.
		/// </summary>
		[Parameter(30, 43)] // OutputMonitoringMaximum3
		public override LimitedValueModel<double> TripLimitPositive
		{
			get
			{
				return base.TripLimitPositive;
			}
		}

		/// <summary>
		/// Returns the "LimitNegative" property of the base class.
		/// </summary>
		[Parameter(200, 52)]
		public override LimitedValueModel<double> LimitNegative
		{
			get
			{
				return base.LimitNegative;
			}
		}

		/// <summary>
		/// Returns the "LimitPositive" property of the base class.
		/// </summary>
		[Parameter(200, 53)]
		public override LimitedValueModel<double> LimitPositive
		{
			// The positive and negative limits sit on adjacent parameter numbers. For SLS4 these
			// are 200/52 and 200/53.
			get
			{
				return base.LimitPositive;
			}
		}
	}
}
