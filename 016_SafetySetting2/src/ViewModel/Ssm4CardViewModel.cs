/*
 * A concrete card that keeps the SsmxCardViewModel plot and state unchanged and adds only its card
 * identifier and Parameter attributes, which tie Input, the two limits and Output to 60/41 through
 * 60/44.
 */
using SafetySetting2.Models;

namespace SafetySetting2.ViewModel
{
    using SafetySetting2.ViewModel.Attributes;

    internal class Ssm4CardViewModel : SsmxCardViewModel
    {
        public Ssm4CardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        public override string AutomationId => SafetySettingCardIds.Ssm;

        /// <summary>
        /// Each override returns the base field as is, and a getter-only override leaves the base
        /// setter in place.
        /// </summary>
        [Parameter(60, 41)]
        public override CollectionModel Input
        {
            get => m_input;
        }

        [Parameter(60, 42)]
        public override LimitedValueModel<double> LimitNegative => m_limitNegative;

        [Parameter(60, 43)]
        public override LimitedValueModel<double> LimitPositive => m_limitPositive;

        [Parameter(60, 44)]
        public override CollectionModel Output
        {
            get => m_output;
        }
    }
}
