namespace SafetySetting2.View
{
    /// <summary>
    /// Card view of the Sls4 card: like the other cards, the markup hosts a CardViewControl.
    /// </summary>
    public partial class Sls4CardView : BaseCardView
    {
        public Sls4CardView()
        {
            InitializeComponent();
        }
    }
}
