/*
 * Shows a folder browser dialog and returns its result as a string.
 */
namespace Core.Lib.Files.Dialog
{
	public interface IFolderBrowserDialogService
	{
		string ShowDialog();
	}
}
