using System;

namespace DRAVEVIO.DriveStartup.Services.Configuration
{
	/// <summary>
	/// Exception that is thrown when an unexpected type code is encountered.
	/// </summary>
	public class InvalidTypeCodeException : ApplicationException
	{
		/// <summary>
		/// Backing field for TypeCode; it is only set through the constructor that takes a type
		/// code.
		/// </summary>
		private string _typeCode;

		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidTypeCodeException"/> class.
		/// </summary>
		public InvalidTypeCodeException()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidTypeCodeException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		public InvalidTypeCodeException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidTypeCodeException"/> class with a specified error message and the invalid type code.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="typeCode">The type code which is invalid.</param>
		public InvalidTypeCodeException(string message, string typeCode)
			: base(message)
		{
			// Keeps the offending code so that callers can report which value was rejected; the
			// other constructors leave it null.
			TypeCode = typeCode;
		}

		/// <summary>
		/// Gets the type code which is invalid.
		/// </summary>
		public string TypeCode
		{
			get { return _typeCode; }
			private set { _typeCode = value; }
		}
	}
}
