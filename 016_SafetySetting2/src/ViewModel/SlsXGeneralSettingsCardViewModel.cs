/*
 * Ties the SLS X general settings card view to the shared card base, passing the container and
 * main settings view model straight through.
 */
using SafetySetting2.View;

namespace SafetySetting2.ViewModel
{
    internal class SlsXGeneralSettingsCardViewModel : SlsXCardViewModel<SlsXGeneralSettingsCardView>
    {
        public SlsXGeneralSettingsCardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        public override string AutomationId => Resources.Strings.SlsXGeneralSettingsSettingsCardView_AutomationName;

        /// <summary>
        /// Overridden so this card shows no slider.
        /// </summary>
        public override bool IsSliderVisible => false;
    }
}
