namespace SafetySetting2.View
{
    /// <summary>
    /// Card view of the SseEmergencyStop card: the markup hosts a CardViewControl (the code-behind of another
    /// version, SseEmergencyStopCardView.xaml.cs, stays out of the build).
    /// </summary>
    public partial class SseEmergencyStopCardView : BaseCardView
    {
        public SseEmergencyStopCardView()
        {
            InitializeComponent();
        }
    }
}
