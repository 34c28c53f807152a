namespace SafetySetting2.View
{
    /// <summary>
    /// Card view of the Sdi card: the markup hosts a CardViewControl (the code-behind of another
    /// version, SdiCardView.xaml.cs, stays out of the build).
    /// </summary>
    public partial class SdiCardView : BaseCardView
    {
        public SdiCardView()
        {
            InitializeComponent();
        }
    }
}
