using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;
using SafetySetting2.Resource;

namespace SafetySetting2.ViewModel
{
	/// <summary>
	/// Inherit from TileViewModel.
	/// Creates a new TileViewModel that sets the "Enabled" property and the "ButtonAutomationId" for the respective tile.
	/// </summary>
	[RequiredParameter(200, 222)] // ProfiSafeParamChecksum
	[RequiredParameter(150, 1)] // ParamChecksum
	class ProfiSafeActivationTileViewModel : TileViewModel
	{
		/// <summary>
		/// Creates a new TileViewModel that sets the "Enabled" property for the respective tile.
		/// </summary>
		internal ProfiSafeActivationTileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel)
			: base(mainViewModel, cardViewModel, TileFilterTypes.All)
		{
		}

		/// <summary>
		/// Sets the "AutomationId" without the user defined index to identify the wizard page
		/// </summary>
		public override string AutomationId
		{
			get 
			{
				return AutomationIds.ProfiSafeActivationTile;
			}
		}

		/// <summary>
		/// Whether the activation is switched on. Both checksum parameters must be set for that.
		/// </summary>
		public override bool Enabled
		{
			set
			{
				// Only change the parameters if the value actually differs
				if (Enabled != value)
				{
					// When the activation is switched off, the variable SLS is switched off too
					bool disableVariableSls = Enabled && !value;

					// Both checksum parameters get the same value. The getter needs both to be
					// nonzero, so setting only one would leave the tile reading as off.
					SetParameter(200, 222, value ? 1 : 0);
					SetParameter(150, 1, value ? 1 : 0);

					// The variable SLS is cleared only on the on-to-off transition. Switching the
					// activation on leaves 200/61 unchanged, so the variable SLS stays off until
					// it is switched on itself.
					if (disableVariableSls)
					{
						SetParameter(200, 61, 0);
					}
				}

				// Call the BaseTileViewmodel method to update the GUI
				OnPropertyChanged("Enabled");
			}
			get
			{
				// Both checksum parameters must be available and set, otherwise return false.
				SafetyParameter param = GetParameter(200, 222);
				// A missing parameter counts the same as 0, so the activation reads as off.
				if (param == null || IsParameterSetTo(param, 0))
				{
					return false;
				}
				param = GetParameter(150, 1);
				if (param == null || IsParameterSetTo(param, 0))
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Sets the "ButtonAutomationId" for the "Edit" button in the checkbox tile.
		/// </summary>
		public override string ButtonAutomationId
		{
			get
			{
				return AutomationIds.EditProfiSafeDelay;
			}
		}
	}
}
