/// <summary>
/// Hands back the response body unchanged as the string result.
/// </summary>
public class SimpleStringHttpServiceRequest : HttpServiceRequest<string>
{
	/// <summary>
	/// Overloads without addHash take whatever default the base overload applies.
	/// </summary>
	public SimpleStringHttpServiceRequest (string serviceHostUri, string uri, HttpMethod method, params object[] uriArgs) :
		base (serviceHostUri, uri, method, uriArgs) {
			//This is a development class only, not used by shipped client code. No signatures, yey.
	}

	public SimpleStringHttpServiceRequest (string serviceHostUri, string uri, HttpMethod method, bool addHash, params object[] uriArgs) :
		base (serviceHostUri, uri, method, addHash, uriArgs) {
			//This is a development class only, not used by shipped client code. No signatures, yey.
	}

	public SimpleStringHttpServiceRequest (string uri, HttpMethod method, params object[] uriArgs) :
		base (uri, method, uriArgs) {
			//This is a development class only, not used by shipped client code. No signatures, yey.
	}
	
	public SimpleStringHttpServiceRequest (string uri, HttpMethod method, bool addHash, params object[] uriArgs) :
		base (uri, method, addHash, uriArgs) {
			//This is a development class only, not used by shipped client code. No signatures, yey.
	}

	protected override string GetValueFromString(string data)
	{
		return data;
	}
}
