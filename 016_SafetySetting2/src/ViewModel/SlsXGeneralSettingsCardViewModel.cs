using SafetySetting2.View;

namespace SafetySetting2.ViewModel
{
    internal class SlsXGeneralSettingsCardViewModel : SlsXCardViewModel<SlsXGeneralSettingsCardView>
    {
        public override string AutomationId => Resources.Strings.SlsXGeneralSettingsSettingsCardView_AutomationName;

        /// <summary>
        /// The general settings card never shows a slider.
        /// </summary>
        public override bool IsSliderVisible => false;
    }
}
