namespace SafetySetting2.View
{
	/// <summary>
	/// SsmCardView.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SsmCardView : BaseCardView
	{
		public SsmCardView()
		{
			InitializeComponent();
		}
    }
}
