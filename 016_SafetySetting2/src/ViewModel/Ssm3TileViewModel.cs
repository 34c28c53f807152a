using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// SSM3 tile view model.
    /// </summary>
    /// <seealso cref="SafetySetting2.ViewModel.TileViewModel" />
    [RequiredParameter(60, 3)]
    class Ssm3TileViewModel : TileViewModel
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Ssm3TileViewModel"/> class.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        /// <param name="cardViewModel">The card view model.</param>
        public Ssm3TileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel)
          : base(mainViewModel, cardViewModel, TileFilterTypes.All | TileFilterTypes.MaximumSpeed | TileFilterTypes.SpeedLimit) { }

        #endregion

        #region Public Properties

        /// <inheritdoc />
        public override string AutomationId => "E3ADE447";

        /// <inheritdoc />
        public override bool Enabled
        {
            // Enabled only when parameter 60/3 is exactly 1; any other stored value reads as
            // disabled.
            get => IsParameterSetTo(GetParameter(60, 3), 1);

            set
            {
                // Skips the write when the state already matches, so setting the same value leaves
                // the parameter untouched.
                if (Enabled != value)
                {
                    // Writes 1 for on and 0 for off to the same parameter named by
                    // RequiredParameter on this class.
                    SetParameter(60, 3, value ? 1 : 0);
                }

                // Raised even without a write, so bindings always re-read Enabled after a set.
                OnPropertyChanged(nameof(Enabled));
            }
        }

        /// <inheritdoc />
        public override string ButtonAutomationId => "F8B7EC85";

        #endregion
    }
}
