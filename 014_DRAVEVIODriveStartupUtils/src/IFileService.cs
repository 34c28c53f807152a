/*
 * Saves content to a temporary file and opens it, and deletes a file with a trial count that
 * defaults to 5.
 */
namespace DRAVEVIO.DriveStartup.Utils;

public interface IFileService
{
	void SaveTemporaryFileAndOpen(string content, string defaultExtension = null);

	void DeleteFile(string path, int trials = 5);
}
