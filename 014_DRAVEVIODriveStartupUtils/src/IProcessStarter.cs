/*
 * Disposable process wrapper contract. A process is started with or without ProcessStartArguments.
 * Output and error lines then arrive through events, or output is read through a StreamReader. The
 * caller can wait with or without a timeout, kill the process, or read HasExited and ExitCode.
 */
using System;
using System.Diagnostics;
using System.IO;
using DRAVEVIO.DriveStartup.Utils.Processes;

namespace DRAVEVIO.DriveStartup.Utils;

public interface IProcessStarter : IDisposable
{
	bool EnableRaisingEvents { get; set; }

	int ExitCode { get; }

	bool HasExited { get; }

	ProcessStartInfo StartInfo { get; }

	event DataReceivedEventHandler ErrorDataReceived;

	event DataReceivedEventHandler OutputDataReceived;

	event EventHandler ProcessExited;

	void BeginErrorReadLine();

	void BeginOutputReadLine();

	StreamReader GetOutputReader();

	void Kill();

	bool Start(ProcessStartArguments startArguments);

	bool Start();

	bool WaitForExit(int milliseconds);

	void WaitForExit();
}
