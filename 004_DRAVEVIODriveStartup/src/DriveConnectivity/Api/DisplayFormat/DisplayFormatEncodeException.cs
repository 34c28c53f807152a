using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
	/// <summary>
	/// Display format encode exception
	/// </summary>
	public class DisplayFormatEncodeException : Exception
	{
		/// <summary>
		/// Display format encode exception constructor
		/// </summary>
		public DisplayFormatEncodeException() : base()
		{
		}

		/// <summary>
		/// Display format encode exception constructor
		/// </summary>
		/// <param name="message">Message</param>
		/// <param name="innerException">Error info</param>
		public DisplayFormatEncodeException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
