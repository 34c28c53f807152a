namespace SafetySetting2.View
{
    /// <summary>
    /// Card view of the Sls1 card: like the other cards, the markup hosts a CardViewControl.
    /// </summary>
    public partial class Sls1CardView : BaseCardView
    {
        public Sls1CardView()
        {
            InitializeComponent();
        }
    }
}
