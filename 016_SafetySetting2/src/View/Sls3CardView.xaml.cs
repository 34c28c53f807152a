namespace SafetySetting2.View
{
    /// <summary>
    /// Card view of the Sls3 card: like the other cards, the markup hosts a CardViewControl.
    /// </summary>
    public partial class Sls3CardView : BaseCardView
    {
        public Sls3CardView()
        {
            InitializeComponent();
        }
    }
}
