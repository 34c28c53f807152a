/*
 * Subclasses ToolBarButton; its parameterless constructor only calls the base constructor.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ToolBarButton : global::System.Windows.Forms.ToolBarButton
	{
		public ToolBarButton() : base()
		{
		}
	}
}
