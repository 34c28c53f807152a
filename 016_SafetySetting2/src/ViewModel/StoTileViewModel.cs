namespace SafetySetting2.ViewModel
{
    using SafetySetting2.Interfaces;
    using SafetySetting2.Models;

    /// <summary>
    /// A tile view model for the safe torque off member
    /// It does not belong to any actual parameter setting and is always shown as enabled.
    /// </summary>
    internal class StoTileViewModel : TileViewModel
    {
        /// <summary>
        /// Shown under every filter, including emergency stop, maximum speed, speed limit and stop
        /// category 1.
        /// </summary>
        public StoTileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel)
            : base(mainViewModel, cardViewModel, TileFilterTypes.All | TileFilterTypes.EmergencyStop | TileFilterTypes.MaximumSpeed | TileFilterTypes.SpeedLimit | TileFilterTypes.StopCategory1)
        {
        }

        public override string AutomationId => Resources.TileViewModels.AutomationIdStoTileTextBlock;

        /// <summary>
        /// Enabled is fixed to true, so the user cannot toggle this tile.
        /// </summary>
        public override bool CanUserChangeEnabled => false;

        public override bool Enabled => true;

        public override string ButtonAutomationId => Resources.TileViewModels.AutomationIdStoTileHorizontalTile;
    }
}
