/*
 * Read-only view of a process: its name, id, main window title and main window handle.
 */
using System;

namespace DRAVEVIO.DriveStartup.Utils.Processes;

public interface IProcessInfo
{
	string ProcessName { get; }

	int Id { get; }

	string MainWindowTitle { get; }

	IntPtr MainWindowHandle { get; }
}
