/*
 * Subclasses FileUrlSelector unchanged, giving it a distinct type to reference.
 */
using System.IO.Abstractions;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Parameters
{
	public class StepsDefinitionFileUrlSelector : FileUrlSelector
	{
	}
}
