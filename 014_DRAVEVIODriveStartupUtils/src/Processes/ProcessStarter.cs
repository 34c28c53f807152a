/*
 * Wraps one System.Diagnostics.Process behind IProcessStarter. The constructor creates the process
 * and hooks its error, output and exit events. Start options are either copied from a
 * ProcessStartArguments into a fresh ProcessStartInfo or set directly through StartInfo.
 * Redirected output lines reach the private handlers, which append them to per-stream buffers,
 * refresh the protected err and output snapshots and re-raise the line to subscribers. Callers
 * start the process, call BeginOutputReadLine or BeginErrorReadLine to get lines asynchronously,
 * and then wait or kill. Dispose detaches the handlers and releases the process, after which no
 * other member can be used.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Utils.Processes
{
	/// <inheritdoc />
	public class ProcessStarter : IProcessStarter, IDisposable
	{
		/// <summary>Initializes a new instance of the <see cref="ProcessStarter"/> class</summary>
		public ProcessStarter()
		{
			this.process = new Process();
			this.process.StartInfo = new ProcessStartInfo();
			// This default working directory lasts only until BuildProcessStartInfo runs, because
			// that method replaces StartInfo wholesale with the argument's WorkingDirectory, which
			// defaults to empty.
			this.process.StartInfo.WorkingDirectory = Directory.GetCurrentDirectory();
			// Handlers are attached once here and detached in Dispose, so they stay in place when
			// StartInfo is replaced.
			this.process.ErrorDataReceived += this.OnErrorDataReceived;
			this.process.OutputDataReceived += this.OnOutputDataReceived;
			this.process.Exited += this.OnProcessExited;

			this.errorOutput = new StringBuilder();
			this.standardOutput = new StringBuilder();

			output = string.Empty;
			err = string.Empty;
		}

		/// <summary>Initializes a new instance of the <see cref="ProcessStarter"/> class with the given start options</summary>
		public ProcessStarter(ProcessStartArguments startArguments) : this()
		{
			this.BuildProcessStartInfo(startArguments);
		}

		/// <inheritdoc />
		public event DataReceivedEventHandler ErrorDataReceived;

		/// <inheritdoc />
		public event DataReceivedEventHandler OutputDataReceived;

		/// <inheritdoc />
		public event EventHandler ProcessExited;

		/// <inheritdoc />
		public bool EnableRaisingEvents
		{
			get => this.process.EnableRaisingEvents;
			set => this.process.EnableRaisingEvents = value;
		}

		/// <inheritdoc />
		public int ExitCode => this.process.ExitCode;

		/// <inheritdoc />
		public bool HasExited => this.process.HasExited;

		/// <inheritdoc />
		public ProcessStartInfo StartInfo => this.process.StartInfo;

		/// <inheritdoc />
		public void BeginErrorReadLine()
		{
			this.process.BeginErrorReadLine();
		}

		/// <inheritdoc />
		public void BeginOutputReadLine()
		{
			this.process.BeginOutputReadLine();
		}

		/// <inheritdoc />
		public StreamReader GetOutputReader()
		{
			return this.process.StandardOutput;
		}

		/// <inheritdoc />
		public void Kill()
		{
			this.process.Kill();
		}

		/// <inheritdoc />
		public bool Start(ProcessStartArguments startArguments)
		{
			// StartInfo is rebuilt before starting, so any changes made earlier through the
			// StartInfo property are discarded.
			this.BuildProcessStartInfo(startArguments);
			return this.Start();
		}

		/// <inheritdoc />
		public bool Start()
		{
			// Process.Start returns false when no new process resource was started, for example
			// when shell execution reuses an existing process.
			return this.process.Start();
		}

		/// <inheritdoc />
		public void WaitForExit()
		{
			this.process.WaitForExit();
		}

		/// <inheritdoc />
		public bool WaitForExit(int milliseconds)
		{
			return this.process.WaitForExit(milliseconds);
		}

		/// <inheritdoc />
		protected void OnErrorDataReceived(object sender, DataReceivedEventArgs args)
		{
			// Lines are buffered only while a handler is subscribed; with none, the line is
			// neither stored nor forwarded.
			if (this.ErrorDataReceived != null)
			{
				// Lines are appended with no separator, so err holds the whole stream joined end
				// to end.
				this.errorOutput.Append(args.Data);
				this.err = this.errorOutput.ToString();
				this.ErrorDataReceived.Raise(sender, args);
			}
		}

		/// <inheritdoc />
		protected void OnOutputDataReceived(object sender, DataReceivedEventArgs args)
		{
			if (this.OutputDataReceived != null)
			{
				this.standardOutput.Append(args.Data);
				this.output = this.standardOutput.ToString();
				this.OutputDataReceived.Raise(sender, args);
			}
		}

		private void BuildProcessStartInfo(ProcessStartArguments arguments)
		{
			Process p = this.process;

			ProcessStartInfo processStartInfo = new ProcessStartInfo();
			processStartInfo.WorkingDirectory = arguments.WorkingDirectory;
			processStartInfo.Arguments = arguments.Arguments;
			processStartInfo.CreateNoWindow = arguments.CreateNoWindow;
			processStartInfo.FileName = arguments.FileName;
			processStartInfo.RedirectStandardInput = arguments.RedirectStandardInput;
			processStartInfo.RedirectStandardOutput = arguments.RedirectStandardOutput;
			processStartInfo.UseShellExecute = arguments.UseShellExecute;
			processStartInfo.WindowStyle = arguments.WindowStyle;
			p.StartInfo = processStartInfo;
		}

		private void OnProcessExited(object sender, EventArgs e)
		{
			// The underlying Exited event fires only when EnableRaisingEvents is true, so
			// ProcessExited depends on that property being set before the process ends.
			this.ProcessExited.Raise(sender, e);
		}

		/// <inheritdoc />
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>Releases unmanaged and - optionally - managed resources</summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			// This guard makes repeated Dispose calls do nothing.
			if (this.disposed)
			{
				return;
			}

			if (disposing && this.process != null)
			{
				this.process.ErrorDataReceived -= this.OnErrorDataReceived;
				this.process.OutputDataReceived -= this.OnOutputDataReceived;
				this.process.Exited -= this.OnProcessExited;

				this.process.Dispose();
				this.process = null;
			}

			this.disposed = true;
		}

		protected string err;

		protected string output;

		private readonly StringBuilder errorOutput;

		private readonly StringBuilder standardOutput;

		private Process process;

		private bool disposed;
	}
}
