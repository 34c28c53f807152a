namespace SafetySetting2.View
{
    /// <summary>
    /// Card view of the GeneralSettings card: like the other cards, the markup hosts a CardViewControl.
    /// </summary>
    public partial class GeneralSettingsCardView : BaseCardView
    {
        public GeneralSettingsCardView()
        {
            InitializeComponent();
        }
    }
}
