using System;

namespace DRAVEVIO.DriveStartup.Configuration.Invparam
{
  /// <summary>
  /// Represents errors that occur during Invparam operations.
  /// </summary>
  public class InvparamFormatException : ApplicationException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="InvparamFormatException"/> class.
    /// </summary>
    /// <param name="msg">The a message that describes the error.</param>
    public InvparamFormatException(string msg) : base(msg)
    {

    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InvparamFormatException"/> class.
    /// </summary>
    /// <param name="msg">The a message that describes the error.</param>
    /// <param name="innerEx">The inner exception that occurred during execution.</param>
    public InvparamFormatException(string msg, Exception innerEx) : base(msg, innerEx)
    {

    }
  }
}
