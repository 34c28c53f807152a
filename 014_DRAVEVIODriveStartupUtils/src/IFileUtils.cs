/*
 * Disposable file helper contract that exposes a System.IO.Abstractions IFileSystem, looks up
 * report and temp paths, and checks file locks by FileInfo or by path. Its Try-prefixed copy,
 * create and delete operations report success as a bool.
 */
using System;
using System.IO.Abstractions;

namespace DRAVEVIO.DriveStartup.Utils;

public interface IFileUtils : IDisposable
{
	IFileSystem FileSystem { get; }

	bool DeleteDirectoryRecursively(string path);

	string GetReportsPath();

	string GetTempPath();

	bool IsFileLocked(System.IO.FileInfo file);

	bool IsFileLocked(string filePath);

	bool TryCopyFile(string file, string targetDir);

	bool TryCopyFiles(string sourceDir, string targetDir);

	bool TryCreateDirectory(string path);

	bool TryDeleteDirectory(string path);

	bool TryDeleteFile(string path);
}
