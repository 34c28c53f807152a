using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;
using SafetySetting2.View;
using SafetySetting2.Interfaces;
using SafetySetting2.Resource;

namespace SafetySetting2.ViewModel
{
	/// <summary>
	/// Inherit from SlsXCardViewModel.
	/// Adds the parameters of SLS3.
	/// </summary>
	class Sls3CardViewModel : SlsXCardViewModel<Sls3CardView>
	{
		public Sls3CardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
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
				return AutomationIds.Sls3TileCard;
			}
		}
		#region Properties

		// All other properties are inherited from the SlsXCardViewmodel.

		/// <summary>
		/// Refers to the output collection of fail-safe SLS3.
		/// </summary>
		private CollectionModel _Output;
		/// <summary>
		/// SLS3 output collection, parameter 30/34. SLS4 uses 30/44 for its output.
		/// </summary>
		[Parameter(30, 34)]
		public CollectionModel Output
		{
			set
			{
				if (_Output == value)
				{
					return;
				}
				// Assigning the same instance returns early, so it raises no notification and does
				// not go through SetField. The selection-change handler is passed with the new
				// collection.
				SetField(ref _Output, value, OnCollectionModelSelectedPropertyChanged, "Output");
				OnPropertyChanged("Output");
			}
			get
			{
				return _Output;
			}
		}

		/// <summary>
		/// Refers to the input collection of fail-safe SLS3.
		/// </summary>
		private CollectionModel _Input;
		/// <summary>
		/// SLS3 input collection, parameter 30/31. SLS4 uses 30/41 for its input.
		/// </summary>
		[Parameter(30, 31)]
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
			// Each collection is released with the handler it was set with, then nulled, before
			// the base class is disposed.
			DisposeField(ref _Input, OnCollectionModelSelectedPropertyChanged);
			_Input = null;
			DisposeField(ref _Output, OnCollectionModelSelectedPropertyChanged);
			_Output = null;

			base.Dispose();
		}

		/// <summary>
		/// Returns the "TripLimitNegative" property of the base class.
		/// </summary>
		[Parameter(30, 32)] // OutputMonitoringMinimum2
		public override LimitedValueModel<double> TripLimitNegative
		{
			// The override exists only to bind the base class value to the SLS3 trip-limit
			// parameter 30/32. The positive side uses 30/33.
			get
			{
				return base.TripLimitNegative;
			}
		}

		/// <summary>
		/// Returns the "TripLimitPositive" property of the base class.
		/// </summary>
		[Parameter(30, 33)] // OutputMonitoringMaximum2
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
		[Parameter(200, 42)]
		public override LimitedValueModel<double> LimitNegative
		{
			// The override binds the base class value to the SLS3 limit parameter 200/42. The
			// positive side uses 200/43, and SLS4 uses 200/52 and 200/53.
			get
			{
				return base.LimitNegative;
			}
		}

		/// <summary>
		/// Returns the "LimitPositive" property of the base class.
		/// </summary>
		[Parameter(200, 43)]
		public override LimitedValueModel<double> LimitPositive
		{
			get
			{
				return base.LimitPositive;
			}
		}
	}
}
