/*
 * Lists web-service outcome codes; every nonzero member is a distinct single bit, so values can be
 * combined with bitwise OR.
 */
namespace DRAVEVIO.DS.DataAccess.Api.WebServices;

public enum WebServiceStatusCode
{
	/// <summary>
	/// Zero is also the value an unassigned field of this type holds.
	/// </summary>
	Unknown = 0x0,
	OK = 0x1,
	Forbidden = 0x2,
	NotFound = 0x4,
	InternalServerError = 0x8,
	NetworkIssue = 0x10,
	BadGateway = 0x20,
	RequestCreationError = 0x40,
	AccessDenied = 0x80,
	SchemaValidationError = 0x100,
	NoConnection = 0x200,
	OperationFailed = 0x400,
	CannotConnect = 0x800,
	Success = 0x1000,
	AuthenticationFailed = 0x2000,
	ExceptionFromWebservice = 0x4000,
	Failed = 0x8000,
	InvalidCfrUserCredentials = 0x10000,
	InvalidRequest = 0x20000,
	IpLocked = 0x40000,
	ModelGenerationError = 0x80000,
	ResourceNotFound = 0x100000,
	TimedOut = 0x200000
}
