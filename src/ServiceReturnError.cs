/// <summary>
/// Why a service request failed; handed to the request's FailureCallback.
/// </summary>
public enum ServiceReturnError
{
	Offline,
	Other,
	ServerNotFound,
	ServerError,
	SecurityError,
	NotModified,
	Conflict
}
