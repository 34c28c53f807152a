namespace SafetySetting2.View
{
    /// <summary>
    /// Card view of the Encoder card: like the other cards, the markup hosts a CardViewControl.
    /// </summary>
    public partial class EncoderCardView : BaseCardView
    {
        public EncoderCardView()
        {
            InitializeComponent();
        }
    }
}
