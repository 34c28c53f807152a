/*
 * Declares an empty form class that derives from FormBase and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ScalableForm : FormBase
	{
	}
}
