using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Select
{
	/// <summary>
	/// Control that exposes a command meant to close the tag.
	/// </summary>
	public class Tag : Control
	{
		[HideFromDocumentation]
		public static DependencyProperty CloseTagCommandProperty = DependencyProperty.Register("CloseTagCommand", typeof(RoutedCommand), typeof(Tag), new FrameworkPropertyMetadata(default(ICommand), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// Plain CLR property, so it neither reads nor writes CloseTagCommandProperty.
		/// </summary>
		public ICommand CloseTagCommand { get; set; }
	}
}
