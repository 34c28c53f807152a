/*
 * Creates a zip archive at an output path from plain paths or FileToBeArchived entries and returns
 * success.
 */
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Utils;

public interface IZipFileService
{
	bool ZipFiles(string outputFilePath, IEnumerable<string> pathsToInclude);

	bool ZipFiles(string outputFilePath, IEnumerable<FileToBeArchived> filesToArchive);
}
