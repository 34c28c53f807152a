/*
 * Binds the shared card logic of SsmxCardViewModel to one parameter set. The four overridden
 * properties return the base fields unchanged. Only their Parameter attributes (60 with 11 to 14)
 * and the AutomationId set this card apart from its sibling cards.
 */
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.ViewModel
{
    /// <inheritdoc />
    /// <summary>
    /// Card view model for the SSM1 card.
    /// </summary>
    class Ssm1CardViewModel : SsmxCardViewModel
    {
        /// <summary>
        /// Adds no setup of its own; the container and the main view model go straight to the base
        /// constructor.
        /// </summary>
        public Ssm1CardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        #region Public Properties

        /// <inheritdoc />
        public override string AutomationId => "C6E4E79A";

        /// <inheritdoc />
        [Parameter(60, 11)]
        public override CollectionModel Input => m_input;

        /// <inheritdoc />
        [Parameter(60, 12)]
        public override LimitedValueModel<double> LimitNegative => m_limitNegative;

        /// <inheritdoc />
        [Parameter(60, 13)]
        public override LimitedValueModel<double> LimitPositive => m_limitPositive;

        /// <inheritdoc />
        [Parameter(60, 14)]
        public override CollectionModel Output => m_output;

        #endregion
    }
}
