/*
 * Interface over the settable start options of a process: file name, arguments, working directory,
 * window style, shell execution, window creation and redirection of input and output.
 */
using System.Diagnostics;

namespace DRAVEVIO.DriveStartup.Utils;

public interface IProcessStartInfo
{
	string Arguments { get; set; }

	bool CreateNoWindow { get; set; }

	string FileName { get; set; }

	bool RedirectStandardInput { get; set; }

	bool RedirectStandardOutput { get; set; }

	bool UseShellExecute { get; set; }

	ProcessWindowStyle WindowStyle { get; set; }

	string WorkingDirectory { get; set; }
}
