using System;

namespace DRAVEVIO.DS.DriveStartup.Core.Api
{
	/// <summary>
	///  Base contract for DriveStartup Launching.
	///  </summary>
	public interface IDriveStartupLauncher : IDisposable
	{
		/// <summary>
		///  Flag that determines whether instance is disposed or not.
		///  </summary>
		bool IsDisposed { get; }
		/// <summary>
		///  DriveStartup launch method. Should create DST instance, DST API instance. And all needed DST components.
		///  </summary>
		void Launch();
		/// <summary>
		///  DriveStartup launch method. Parameters are used for path building.
		///  </summary>
		/// <param name="args">
		///  Starting arguments.
		///  </param>
		void Launch(string[] args);

		/// <summary>
		///  Alias method for quickly opening DST in specified mode.
		///  </summary>
		/// <param name="mode">
		///  String that represents one of DS modes.
		///  </param>
		void Launch(string mode);

		/// <summary>
		///  Alias method for quickly opening DST in specified mode with specified package.
		///  </summary>
		/// <param name="mode">
		///  String that represents one of DS modes.
		///  </param>
		/// <param name="packagePath">
		///  Path to used package.
		///  </param>
		void Launch(string mode, string packagePath, string projectPath);

		/// <summary>
		///  Alias method for quickly opening DST in specified mode with specified package.
		///  </summary>
		/// <param name="mode">
		///  String that represents one of DS modes.
		///  </param>
		/// <param name="packagePath">
		///  Path to used package.
		///  </param>
		/// <param name="projectPath">
		///  Path to the project to open.
		///  </param>
		/// <param name="stepToOpen">
		///  The step of the wizard to open (by ID).
		///  </param>
		void Launch(string mode, string packagePath, string projectPath, string stepToOpen);

		/// <summary>
		///  DriveStartup shutdown method.
		///  </summary>
		void Shutdown();
	}
}
