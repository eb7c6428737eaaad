/// <summary>
/// The names are sent as the HTTP method (ToString()).
/// </summary>
public enum HttpMethod
{
	GET,
	POST,
	PUT,
	DELETE
}
