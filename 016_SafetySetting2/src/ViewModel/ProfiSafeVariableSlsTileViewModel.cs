using System.Windows;
using Microsoft.Practices.Prism.Commands;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;
using SafetySetting2.View;
using SafetySetting2.Resource;

namespace SafetySetting2.ViewModel
{
	/// <summary>
	/// Inherit from TileViewModel.
	/// Creates a new TileViewModel that sets the "Enabled" property and the "ButtonAutomationId" for the respective tile.
	/// The attributes on top show which parameters were used in this ViewModel.
	/// </summary>
	[RequiredParameter(200, 61)] // ActivationBits
	[RequiredParameter(200, 222)] // ProfiSafeParamChecksum
	[RequiredParameter(150, 1)] // ParamChecksum
	class ProfiSafeVariableSlsTileViewModel : TileViewModel, ISlsTileViewmodel
	{
		/// <summary>
		/// Creates a new TileViewModel that sets the "Enabled" property and the "ButtonAutomationId" for the respective tile.
		/// </summary>
		public ProfiSafeVariableSlsTileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel)
			: base(mainViewModel, cardViewModel, TileFilterTypes.All)
		{
		}

		/// <summary>
		/// Sets the "AutomationId" without the user defined index to identify the wizard page
		/// </summary>
		public override string AutomationId
		{
			// The index-free ID identifies this tile's wizard page, so all instances of the tile
			// share one ID.
			get
			{
				return AutomationIds.ProfiSafeVariableSlsTile;
			}
		}

		/// <summary>
		/// Automation ID of the Edit-Button of the tile.
		/// </summary>
		public override string ButtonAutomationId
		{
			get
			{
				return AutomationIds.EditProfiSafeVariableSls;
			}
		}

		/// <summary>
		///  Whether or not the tile can be edited. (changing its view state from edit to readonly or other way around)
		/// </summary>
		public override bool CanEditTile
		{
			get
			{
				// If the parameters checksum is not set, the component 
				// has been written from TIA and not yet activated.
				if (IsParameterSetTo(GetParameter(200, 222), 0))
				{
					// Each checksum is checked on its own. Either one being 0 keeps the tile
					// read-only, and both must be nonzero to allow editing.
					return false;
				}
				// If the parameters checksum is not set, the component 
				// has been written from TIA and not yet activated.
				if (IsParameterSetTo(GetParameter(150, 1), 0))
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Sets the "Enabled" boolean with consideration of the mandatory parameters.
		/// This value controls the header checkbox -> The parameter view is shown/hidden according to the value.
		/// </summary>
		public override bool Enabled
		{
			set
			{
				if (Enabled != value)
				{
					// The setter writes only on a real change. It always raises the property
					// notification, so the header checkbox re-reads the stored value even when
					// nothing was written.
					SetParameter(200, 61, value ? 1 : 0);
				}
				OnPropertyChanged("Enabled");
			}
			get
			{
				// Any value other than 0 in the activation bits counts as switched on.
				if (IsParameterSetTo(GetParameter(200, 61), 0))
				{
					return false;
				}
				return true;
			}
		}
	}
}
