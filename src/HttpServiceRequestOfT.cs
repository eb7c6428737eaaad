using System;
using System.Collections;
using JsonFx.Json;
using UnityEngine;

public class HttpServiceRequest<T> : BaseHttpWebServiceRequest
{

	private	T _fakeResponseDataObject = default(T);
	private	string _fakeResponseDataString = string.Empty;

	#region OfflineSupportProperties
	public Action<T> SuccessCallback { get; set; }
	public Action<ServiceReturnError> FailureCallback { get; set; }
	public Action<WarriorsErrorDTO> ExplicitFailureCallback { get; set; }	
	
	public JsonReaderSettings JsonDeserializationSettings { get; set; }

	public T FakeResponseDataObject
	{
		get { return _fakeResponseDataObject; }
		set
		{
			if (FakeResponseDataString != string.Empty)
			{
				throw new InvalidOperationException("Attempting to add a data object to a service request which already has a data string");
			}

			_fakeResponseDataObject = value;
		}
	}
	
	public string FakeResponseDataString
	{
		get
		{
			return _fakeResponseDataString;
		}
		set
		{
			if (!Equals(FakeResponseDataObject, default(T)))
			{
				throw new InvalidOperationException("Attempting to add a data string to a service request which already has a data object");
			}
			_fakeResponseDataString = value;
		}
	}
	#endregion
	
	//For some calls it can be useful to be able to sometimes skip verification because it's fine to both go online and
	//offline depending on whether we have a good connection - cloud syncing is a good example of this.
	public bool SkipSignatureVerificationForThisRequest { get; set; }
	
	//External code can put a handle here to get notified of progress on validating signatures, mainly for
	//testing purposes.
	public Action<string, string, string> SignatureVerificationDebugCallback { get; set; }
	
	//RECORD RESPONSE CONSTRUCTOR
	public HttpServiceRequest (string serviceHostUri, string uri, HttpMethod method, params object[] uriArgs) :
		base (serviceHostUri, uri, method, true, uriArgs) {}
	
	public HttpServiceRequest (string uri, HttpMethod method, params object[] uriArgs) :
		base (uri, method, true, uriArgs) {}

	public HttpServiceRequest (string serviceHostUri, string uri, HttpMethod method, bool addHash, params object[] uriArgs) :
		base (serviceHostUri, uri, method, addHash, uriArgs) {}
	
	public HttpServiceRequest (string uri, HttpMethod method, bool addHash, params object[] uriArgs) :
		base (uri, method, addHash, uriArgs) {}

	#region read helpers
	protected override bool HasCallback() {
		return !ReferenceEquals(SuccessCallback,null);
	}
	
	//Get the response,  either if it's real or fake and pass to the success callback.
	protected override void Success() {
		try {
			var responseData = _responseData;
			
			Debug.Log("\tReceived data " + responseData);
			var response = GetValueFromString(responseData);
			
			if (SuccessCallback != null) {
				DefferredCallbackManager.AddCallback(() => SuccessCallback(response));
			}
		} catch (Exception e) {
			Debug.LogWarning(e);
			Failure(ServiceReturnError.Other);
		}
	}
	
	protected override void Failure(ServiceReturnError returnStatus) {
		if (FailureCallback != null) {
			DefferredCallbackManager.AddCallback(() => FailureCallback(returnStatus));
		}
		//This function is used in the rare event that the call fails on the POST - which is unrecoverable
		//The body of the response is handled by handleErrorWithResponseBody. This callback function exists on a service by service basis
		//To determine if a failure message should be displayed at this stage.

	}
	
	//Called if there are recoverable errors. Which is handled on a service by service basis
	//By the super class and the child classes respectively
	protected override bool ExplicitFailure(WarriorsErrorDTO error) {
		if (ExplicitFailureCallback != null) {
			DefferredCallbackManager.AddCallback(() => ExplicitFailureCallback(error));
			return true;
		}
		
		return false;
	}
	#endregion
	
	protected override void CallbackAfterRandomDelay() {
		// If offline response data is provided, call SuccessCallback after request length
		var result = default(T);
		
		//Using Object.Equals and default mean that the value types can be equal to null, hopefully
		//doesn't impact on performance.
		if (!Equals(FakeResponseDataObject, default(T))) {
			result = FakeResponseDataObject;
		} else if (!string.IsNullOrEmpty(FakeResponseDataString)) {
			result = GetValueFromString(FakeResponseDataString);
		} else {
			throw new InvalidOperationException("No offline data supplied when initiating fake offline service response");
		}
		
		var randomDelay = UnityEngine.Random.Range (_minRandomDelay, _maxRandomDelay);
		
		//Starting the coroutine off the service request causes a KeyNotFoundException, so the coroutine
		//is run from a persistent gameobject/class.
		WWWCoroutineProvider.Instance.StartCoroutine(CallSuccessCallbackAfterSeconds(randomDelay, result));
	}

	
	protected virtual T GetValueFromString(string data)
	{
		if (JsonDeserializationSettings != null)
		{
			Debug.LogWarning("Deserializing response to " + Uri + " using specialized deserialization settings");

			var reader = new JsonReader(data, JsonDeserializationSettings);
			
			return (T)reader.Deserialize(typeof(T));

		}
		else 
		{
			Debug.LogWarning("Deserializing response to " + Uri + " using standard deserialization settings");
			return JsonReader.Deserialize<T> (data);
		}
	}
	
	private IEnumerator CallSuccessCallbackAfterSeconds(float seconds, T responseData) {
		yield return new WaitForSeconds (seconds);
		SuccessCallback (responseData);
	}
}
