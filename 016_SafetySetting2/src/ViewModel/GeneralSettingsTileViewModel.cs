namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// A tile view model for the general settings tile
    /// It does not belong to any actual parameter setting and is always shown as enabled.
    /// </summary>
    using SafetySetting2.Interfaces;
    using SafetySetting2.Models;

    /// <summary>
    /// Shown under every filter, like the safe torque off tile.
    /// </summary>
    internal class GeneralSettingsTileViewModel : TileViewModel
    {
        public GeneralSettingsTileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel)
            : base(mainViewModel, cardViewModel, TileFilterTypes.All | TileFilterTypes.EmergencyStop | TileFilterTypes.MaximumSpeed | TileFilterTypes.SpeedLimit | TileFilterTypes.StopCategory1)
        {
        }

        public override string AutomationId => Resources.TileViewModels.AutomationIdGeneralSettingsTileTextBlock;

        public override string ButtonAutomationId => Resources.TileViewModels.AutomationIdGeneralSettingsHorizontalTile;

        /// <summary>
        /// Enabled is fixed to true, so the user cannot toggle this tile.
        /// </summary>
        public override bool CanUserChangeEnabled => false;

        public override bool Enabled => true;
    }
}
