using System;

namespace DRAVEVIO.DriveStartup
{
	/// <summary>
	/// Component to assist with infinite parameter download retries on memory failures.
	/// Provides retries from separated thread.
	/// Controls the download dialog.
	/// </summary>
	public interface IMemoryInterruptManager : IDisposable
   {
		/// <summary>
		/// Gets a value indicating whether manager is interrupting the download.
		/// </summary>
		bool Interrupting { get; }

		/// <summary>
		/// Occurs when failed to allocate memory
		/// </summary>
		bool Register(object sender, Action performOnMemoryFailed);

		/// <summary>
		/// Unregisters the specified sender.
		/// </summary>
		/// <param name="sender">The sender.</param>
		void Unregister(object sender);

		/// <summary>
		/// Determines whether the specified sender is registered.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <returns></returns>
		bool IsRegistered(object sender);

		/// <summary>
		/// Gets or sets the quiet (no window will be shown).
		/// </summary>
		/// <value>
		///   <c>true</c> if quiet; otherwise, <c>false</c>.
		/// </value>
		bool Quiet { get; set; }

		/// <summary>
		/// Gets or sets the period of download retries in ms.
		/// </summary>
		/// <value>
		/// The period.
		/// </value>
		int Period { get; set; }

		/// <summary>
		/// Gets or sets the minimum available memory in Mb.
		/// </summary>
		/// <value>
		/// The minimum available memory in Mb.
		/// </value>
		int MinAvailableMemoryInMB { get; set; }

		/// <summary>
		/// Set seter if it is lower than the minimum available memory setter.
		/// </summary>
		/// <param name="value">if set to <c>true</c> [value].</param>
		void SetMinAvailableMemoryInMBIfLower(int value);

		/// <summary>
		/// Gets or sets the message.
		/// </summary>
		/// <value>
		/// The message.
		/// </value>
		string Message { get; set; }
	}
}
