namespace Core.Lib.Interface
{
	/// <summary>
	/// Ok is 0; 0xFFFF marks a code not yet read.
	/// </summary>
	public enum AuthenticationOperationErrorCode
	{
		Ok = 0x0000,
		InvalidInput = 0x0001,
		InternalError = 0x0002,
		AuthenticationServerCommunicationError = 0x0003,
		InsufficientPrivileges = 0x0004,
		Unsupported = 0x0005,
		NoData = 0x0006,
		DriveCommunicationError = 0x0007,
		Uninitialized = 0xFFFF,
		// Outcomes Core tells the user about after a logon.
		AuthenticationAborted,
		AuthenticationFailed,
		DataProcesingTimeout
	}
}
