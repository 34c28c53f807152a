namespace DRAVEVIO.DS.DataAccess.Api.WebServices;

/// <summary>
/// Each named value is a distinct bit, so codes can be combined and tested with bitwise operations;
/// Unknown is zero.
/// </summary>
public enum WebServiceStatusCode
{
	Unknown = 0x0,
	OK = 0x1,
	Forbidden = 0x2,
	NotFound = 0x4,
	InternalServerError = 0x8,
	NetworkIssue = 0x10,
	BadGateway = 0x20,
	RequestCreationError = 0x40,
	AccessDenied = 0x80,
	SchemaValidationError = 0x100
}
