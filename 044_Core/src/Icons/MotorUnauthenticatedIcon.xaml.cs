/*
 * Code-behind for an icon that loads its XAML; the parameterless constructor passes a null
 * automation id.
 */
using System.Windows.Controls;
namespace Core.Icons
{
	public partial class MotorUnauthenticatedIcon : IconBase
	{
		public MotorUnauthenticatedIcon(string automationId) : base(automationId)
		{
			InitializeComponent();
		}

		public MotorUnauthenticatedIcon () : this ( null )
		{
		}
	}
}
