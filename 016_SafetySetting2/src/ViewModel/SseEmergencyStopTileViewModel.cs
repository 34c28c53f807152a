using SafetySetting2.Interfaces;
using SafetySetting2.Models;

namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// SSE Emergency stop tile view model.
    /// </summary>
    /// <seealso cref="SafetySetting2.ViewModel.TileViewModel" />
    class SseEmergencyStopTileViewModel : TileViewModel
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SseEmergencyStopTileViewModel"/> class.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        /// <param name="cardViewModel">The card view model.</param>
        public SseEmergencyStopTileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel)
            : base(mainViewModel, cardViewModel, TileFilterTypes.All | TileFilterTypes.EmergencyStop) { }

        #endregion

        #region Public Properties

        /// <inheritdoc />
        public override string AutomationId => "1E2F919D";

        /// <inheritdoc />
        public override bool CanUserChangeEnabled => false;

        /// <inheritdoc />
        public override bool Enabled => true;

        /// <inheritdoc />
        public override string ButtonAutomationId => "7FD7D54A";

        #endregion
    }
}
