/*
 * Binds the shared card logic of SsmxCardViewModel to a second parameter set. Input, both limits
 * and Output hand back the base fields as they are. Only the Parameter attributes (60 with 21 to
 * 24) and the AutomationId differ from the sibling cards.
 */
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.ViewModel
{
    /// <inheritdoc />
    /// <summary>
    /// Card view model for the SSM2 card.
    /// </summary>
    class Ssm2CardViewModel : SsmxCardViewModel
    {
        /// <summary>
        /// Adds no setup of its own; both arguments are passed unchanged to the base constructor.
        /// </summary>
        public Ssm2CardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        #region Public Properties

        /// <inheritdoc />
        public override string AutomationId => "9F0AEB27";

        /// <inheritdoc />
        [Parameter(60, 21)]
        public override CollectionModel Input => m_input;

        /// <inheritdoc />
        [Parameter(60, 22)]
        public override LimitedValueModel<double> LimitNegative => m_limitNegative;

        /// <inheritdoc />
        [Parameter(60, 23)]
        public override LimitedValueModel<double> LimitPositive => m_limitPositive;

        /// <inheritdoc />
        [Parameter(60, 24)]
        public override CollectionModel Output => m_output;

        #endregion
    }
}
