/*
 * Tile view model whose on/off state lives in parameter (200, 51), the same pair named by its
 * RequiredParameter attribute; Enabled reads that parameter and writes it as 1 or 0.
 */
using System.Runtime.CompilerServices;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.ViewModel
{
	[RequiredParameter(200, 51)]
	internal class Sls4TileViewModel : TileViewModel, ISlsTileViewmodel
	{
		public override string AutomationId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "SlsTile4";
			}
		}

		public override string ButtonAutomationId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "TglBtnSlsTile4";
			}
		}

		public override bool Enabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => TileViewModel.IsParameterSetTo(GetParameter(200, 51), 1);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				// Writes the parameter only on a real change, yet the notification below fires on
				// every assignment; setting true while the parameter is already 1 writes nothing
				// but still raises Enabled.
				if (Enabled != value)
				{
					SetParameter(200, 51, value ? 1 : 0);
				}
				OnPropertyChanged("Enabled");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Sls4TileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel)
			: base(mainViewModel, cardViewModel, TileFilterTypes.All | TileFilterTypes.SpeedLimit)
		{
		}
	}
}
