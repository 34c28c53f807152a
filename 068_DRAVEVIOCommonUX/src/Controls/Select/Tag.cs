/*
 * A templated control that only carries a command, CloseTagCommand, and adds no behaviour of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Select
{
	public class Tag : Control
	{
		/// <summary>
		/// Defaults to null; BindsTwoWayByDefault makes a binding to this property two-way unless
		/// the binding sets its own mode.
		/// </summary>
		[HideFromDocumentation]
		public static DependencyProperty CloseTagCommandProperty = DependencyProperty.Register("CloseTagCommand", typeof(ICommand), typeof(Tag), new FrameworkPropertyMetadata(default(ICommand), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// CLR wrapper that reads and writes CloseTagCommandProperty.
		/// </summary>
		public ICommand CloseTagCommand
		{
			get { return (ICommand)GetValue(CloseTagCommandProperty); }
			set { SetValue(CloseTagCommandProperty, value); }
		}
	}
}
