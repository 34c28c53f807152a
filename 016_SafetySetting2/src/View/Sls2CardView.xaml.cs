namespace SafetySetting2.View
{
    /// <summary>
    /// Card view of the Sls2 card: like the other cards, the markup hosts a CardViewControl.
    /// </summary>
    public partial class Sls2CardView : BaseCardView
    {
        public Sls2CardView()
        {
            InitializeComponent();
        }
    }
}
