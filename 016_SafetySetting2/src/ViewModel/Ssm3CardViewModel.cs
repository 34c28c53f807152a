/*
 * Binds the shared card logic of SsmxCardViewModel to a third parameter set. The overridden
 * properties return the inherited fields without change. Their Parameter attributes (60 with 31 to
 * 34) and the AutomationId are the only things that differ from the sibling cards.
 */
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.ViewModel
{
    /// <inheritdoc />
    /// <summary>
    /// Card view model for the SSM3 card.
    /// </summary>
    class Ssm3CardViewModel : SsmxCardViewModel
    {
        /// <summary>
        /// Adds no setup of its own; the container and the main view model are forwarded as they
        /// are to the base constructor.
        /// </summary>
        public Ssm3CardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        #region Public Properties

        /// <inheritdoc />
        public override string AutomationId => "F35A3219";

        /// <inheritdoc />
        [Parameter(60, 31)]
        public override CollectionModel Input => m_input;

        /// <inheritdoc />
        [Parameter(60, 32)]
        public override LimitedValueModel<double> LimitNegative => m_limitNegative;

        /// <inheritdoc />
        [Parameter(60, 33)]
        public override LimitedValueModel<double> LimitPositive => m_limitPositive;

        /// <inheritdoc />
        [Parameter(60, 34)]
        public override CollectionModel Output => m_output;

        #endregion
    }
}
