/*
 * Tile for the Pous card whose Enabled state is stored in parameter 12, 1 as 1 or 0; the base
 * class handles everything else, using the All filter type.
 */
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// This is the same parameter pair that Enabled reads and writes.
    /// </summary>
    [RequiredParameter(12, 1)]
    internal class PousTileViewModel : TileViewModel
    {
        #region Ctor

        public PousTileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel)
            : base(mainViewModel, cardViewModel, TileFilterTypes.All)
        {
        }

        #endregion

        #region Properties

        public override string AutomationId => nameof(PousTileViewModel);

        /// <summary>
        /// Returns true only when the parameter equals 1. The setter writes 1 or 0 only on a real
        /// change but always raises PropertyChanged.
        /// </summary>
        public override bool Enabled
        {
            get => IsParameterSetTo(GetParameter(12, 1), 1);
            set
            {
                if (Enabled != value)
                {
                    SetParameter(12, 1, value ? 1 : 0);
                }

                OnPropertyChanged(nameof(Enabled));
            }
        }
        
        public override string ButtonAutomationId => nameof(PousTileViewModel);

        #endregion
    }
}
