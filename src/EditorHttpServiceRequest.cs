/*
 * A string-typed request that hands the raw response text to its callbacks unchanged, calling them
 * on the thread that completed the request instead of deferring them to the main thread.
 */
using System;
using UnityEngine;

public class EditorHttpServiceRequest : HttpServiceRequest<string>
{
	public EditorHttpServiceRequest (string serviceHostUri, string uri, HttpMethod method, params object[] uriArgs) :
		base (serviceHostUri, uri, method, uriArgs) {}

	public EditorHttpServiceRequest (string serviceHostUri, string uri, HttpMethod method, bool addHash, params object[] uriArgs) :
		base (serviceHostUri, uri, method, addHash, uriArgs) {}

	/// <summary>
	/// The constructors without addHash go through the generic base constructors, which pass true.
	/// </summary>
	public EditorHttpServiceRequest(string uri, HttpMethod method, params object[] uriArgs) :
		base (uri, method, uriArgs) {}
	
	public EditorHttpServiceRequest(string uri, HttpMethod method, bool addHash, params object[] uriArgs) :
		base (uri, method, addHash, uriArgs) {}

	protected override string GetValueFromString(string data)
	{
		return data;
	}
	
	protected override void Success() {
		// Any exception here, including one thrown by SuccessCallback, is reported through Failure
		// as ServiceReturnError.Other, so FailureCallback can run after a throwing success
		// handler.
		try {
			var strResponseData = _responseData.ToString();
			Debug.Log("Received data " + strResponseData);
			
			var responseData = GetValueFromString(strResponseData);
			
			if (SuccessCallback != null) {
				SuccessCallback(responseData);
			}
		} catch (Exception e) {
			Debug.LogWarning(e);
			Failure(ServiceReturnError.Other);
		}
	}
	
	protected override void Failure(ServiceReturnError returnStatus) {
		if (FailureCallback != null) {
			FailureCallback(returnStatus);
		}
	}
}
